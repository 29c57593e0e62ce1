/*
 * Compiles rule text into an expression tree in one pass: ParseBool creates a Reader, which copies
 * the holder's row context and reads one token ahead, and its recursive-descent methods, one per
 * grammar level, call down from loosest to tightest binding. Values travel as object, and each
 * operator becomes a call to a private static helper below, found by name through Method, so types
 * are settled only when the compiled rule runs. Names become calls back into the holder, so a rule
 * parsed once reads whatever values the holder has at each run. Set the row context before calling
 * ParseBool; changing it afterwards does not affect an already parsed rule.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace FlexLibrary
{
    /// <summary>
    /// Turns a survey rule text (e.g. <c>IsRenewal and (Revenue &gt;= 1000 or State = 'TX')</c>) into an expression
    /// that reads its values from a <see cref="VariableHolder"/>.
    /// </summary>
    /// <remarks>
    /// Grammar, loosest binding first (words are case-insensitive):
    /// <code>
    /// or         := and { ("||" | "or") and }
    /// and        := not { ("&amp;&amp;" | "and") not }
    /// not        := ("!" | "not") not | comparison
    /// comparison := sum [ ("==" | "=" | "!=" | "&lt;&gt;" | "&lt;" | "&lt;=" | "&gt;" | "&gt;=") sum ]
    /// sum        := term { ("+" | "-") term }
    /// term       := unary { ("*" | "/") unary }
    /// unary      := "-" unary | primary
    /// primary    := number | 'text' | "text" | true | false | null | Today() | [@]name | "(" or ")"
    /// </code>
    /// A quote inside text is written twice ('O''Hara'). The row context (<see cref="VariableHolder.SetRowNumber"/>,
    /// <see cref="VariableHolder.SetParentRowNumber"/>) is captured when the text is parsed; values are read when the
    /// compiled rule runs. A name with no value throws <see cref="MissingVariableException"/> (when parsed and when run);
    /// text that breaks the grammar throws <see cref="FormatException"/>; values that cannot be combined throw
    /// <see cref="InvalidOperationException"/> when the rule runs.
    /// Comparing: a number with a number or numeric text ("$1,500") compares numbers; anything with a true/false
    /// value (or "True"/"False" text) tests equality of booleans; a date with a date or date text compares dates;
    /// anything else compares text, ordinal and case-insensitive. null equals only null or empty text.
    /// A date plus or minus a number adds or subtracts days; a date minus a date gives days.
    /// </remarks>
    public class ExpressionParser
    {
        /// <summary>
        /// Compiled rules keep a constant reference to this holder, so values set after parsing are
        /// the ones a rule reads when it runs.
        /// </summary>
        private readonly VariableHolder variableHolder;

        public ExpressionParser(VariableHolder variableHolder)
        {
            ArgumentNullException.ThrowIfNull(variableHolder);
            this.variableHolder = variableHolder;
        }

        /// <summary>
        /// The tree is returned uncompiled. A result that is not already bool, such as a bare name
        /// or number, is wrapped in ToBool, so a rule of just "Revenue" is true for any nonzero
        /// number and throws at run time for text like "abc".
        /// </summary>
        public Expression<Func<bool>> ParseBool(string text)
        {
            ArgumentNullException.ThrowIfNull(text);
            // The constructor reads the first token, so a bad character at the very start throws
            // here, before any grammar rule runs.
            var reader = new Reader(text, variableHolder);
            return Expression.Lambda<Func<bool>>(AsBool(reader.ParseRule()));
        }

        // ---------------------------------------------------------------- parsing

        private enum Kind { Number, Text, Name, Symbol, End }

        private readonly record struct Token(Kind Kind, string Value, int Position);

        private sealed class Reader
        {
            /// <summary>
            /// Two-character symbols come before their one-character prefixes because Next takes
            /// the first match, so "&lt;=" is never split into "&lt;" and "=".
            /// </summary>
            private static readonly string[] Symbols =
                { "==", "!=", "<>", "<=", ">=", "&&", "||", "=", "!", "<", ">", "(", ")", "+", "-", "*", "/" };

            private readonly string text;
            private readonly VariableHolder holder;
            private readonly int rowNumber;
            private readonly int parentRowNumber;
            /// <summary>
            /// Index just past the current token; Next resumes scanning from here.
            /// </summary>
            private int position;
            /// <summary>
            /// The single lookahead token that every Parse method inspects before deciding what to
            /// build.
            /// </summary>
            private Token current;

            public Reader(string text, VariableHolder holder)
            {
                this.text = text;
                this.holder = holder;
                // Copied once, so every name in this rule is looked up with the row context that
                // was current at parse time.
                rowNumber = holder.RowNumber;
                parentRowNumber = holder.ParentRowNumber;
                Next();
            }

            public Expression ParseRule()
            {
                var rule = ParseOr();
                // Anything left over means the grammar stopped early, e.g. "a = 1 )" fails at the
                // stray ")".
                if (current.Kind != Kind.End)
                {
                    throw Unexpected();
                }
                return rule;
            }

            private Expression ParseOr()
            {
                var left = ParseAnd();
                while (IsSymbol("||") || IsWord("or"))
                {
                    Next();
                    // OrElse short-circuits, so when the left side is true the right side,
                    // including its variable lookups, is not run. Repeating the loop makes "a or b
                    // or c" group from the left.
                    left = Expression.OrElse(AsBool(left), AsBool(ParseAnd()));
                }
                return left;
            }

            private Expression ParseAnd()
            {
                var left = ParseNot();
                while (IsSymbol("&&") || IsWord("and"))
                {
                    Next();
                    // AndAlso short-circuits the same way: a false left side skips the right side
                    // at run time.
                    left = Expression.AndAlso(AsBool(left), AsBool(ParseNot()));
                }
                return left;
            }

            private Expression ParseNot()
            {
                if (IsSymbol("!") || IsWord("not"))
                {
                    Next();
                    // Recursing lets "not not a" work; because not sits above comparison, "not a =
                    // b" negates the whole comparison.
                    return Expression.Not(AsBool(ParseNot()));
                }
                return ParseComparison();
            }

            private Expression ParseComparison()
            {
                var left = ParseSum();
                // Only one comparison is taken per level, so "a < b < c" parses "a < b" and then
                // fails on the second "<" as unexpected.
                if (current.Kind == Kind.Symbol)
                {
                    // Aliases are folded here, so Compare and Order only ever see "==", "!=", "<",
                    // "<=", ">" or ">=".
                    string? op = current.Value switch
                    {
                        "=" or "==" => "==",
                        "!=" or "<>" => "!=",
                        "<" or "<=" or ">" or ">=" => current.Value,
                        _ => null,
                    };
                    if (op != null)
                    {
                        Next();
                        var right = ParseSum();
                        // Both sides are boxed to object, so whether numbers, booleans, dates or
                        // text are compared is decided by Compare from the run-time values.
                        return Expression.Call(Method(nameof(Compare)), AsObject(left), AsObject(right), Expression.Constant(op));
                    }
                }
                return left;
            }

            private Expression ParseSum()
            {
                var left = ParseTerm();
                // Left-associative: "10 - 3 - 2" becomes Subtract(Subtract(10, 3), 2), which gives
                // 5.
                while (IsSymbol("+") || IsSymbol("-"))
                {
                    // The operator must be read before Next moves past it.
                    var method = IsSymbol("+") ? nameof(Add) : nameof(Subtract);
                    Next();
                    left = Expression.Call(Method(method), AsObject(left), AsObject(ParseTerm()));
                }
                return left;
            }

            private Expression ParseTerm()
            {
                var left = ParseUnary();
                while (IsSymbol("*") || IsSymbol("/"))
                {
                    var method = IsSymbol("*") ? nameof(Multiply) : nameof(Divide);
                    Next();
                    left = Expression.Call(Method(method), AsObject(left), AsObject(ParseUnary()));
                }
                return left;
            }

            private Expression ParseUnary()
            {
                // Unary minus binds tighter than * and /, so "-2 * 3" is Multiply(Negate(2), 3),
                // and "--5" gives 5.
                if (IsSymbol("-"))
                {
                    Next();
                    return Expression.Call(Method(nameof(Negate)), AsObject(ParseUnary()));
                }
                return ParsePrimary();
            }

            private Expression ParsePrimary()
            {
                var token = current;
                switch (token.Kind)
                {
                    case Kind.Number:
                        Next();
                        // A Number token holds only digits and at most one dot, never a sign or
                        // exponent, so AllowDecimalPoint is enough; every literal becomes a
                        // double, which is why the helpers only test for double.
                        return Expression.Constant(double.Parse(token.Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture), typeof(object));
                    case Kind.Text:
                        Next();
                        // Typed as object so text enters the helpers without a conversion; doubled
                        // quotes were already collapsed by ReadText.
                        return Expression.Constant(token.Value, typeof(object));
                    // A parenthesised group restarts at ParseOr, so any whole rule can be nested
                    // and its grouping overrides the precedence above.
                    case Kind.Symbol when token.Value == "(":
                        Next();
                        var inner = ParseOr();
                        Expect(")");
                        return inner;
                    case Kind.Name:
                        return ParseName(token);
                    default:
                        throw Unexpected();
                }
            }

            private Expression ParseName(Token token)
            {
                var name = token.Value;
                // current is still this token here, so the word checks look at the name itself;
                // bool.Parse ignores case, so "TRUE" works too.
                if (IsWord("true") || IsWord("false"))
                {
                    Next();
                    return Expression.Constant(bool.Parse(name));
                }
                if (IsWord("null"))
                {
                    Next();
                    return Expression.Constant(null, typeof(object));
                }
                // Keywords in operand position, as in "a = and", are rejected instead of being
                // looked up as variables.
                if (IsWord("and") || IsWord("or") || IsWord("not"))
                {
                    throw Unexpected();
                }
                // Moves past the name so the next token can show whether this is a call; since '@'
                // was stripped, "@Today()" is also a call.
                Next();
                if (IsSymbol("("))
                {
                    // Today is the only function; any other name followed by "(", such as
                    // "Max(1)", throws here.
                    if (!name.Equals("Today", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new FormatException($"Unknown function '{name}' at position {token.Position + 1}.");
                    }
                    Next();
                    Expect(")");
                    return Expression.Call(Method(nameof(Today)));
                }
                // Checked against the captured row context, so an unknown name fails when parsed;
                // the value can still be gone at run time (after ClearVariables), and GetValue
                // then throws.
                if (!holder.Contains(name, rowNumber, parentRowNumber))
                {
                    throw new MissingVariableException(name);
                }
                // GetValue is internal, hence NonPublic. Name and row numbers are constants, so
                // each run looks the value up again rather than using a parse-time copy.
                return Expression.Call(
                    Expression.Constant(holder),
                    typeof(VariableHolder).GetMethod(nameof(VariableHolder.GetValue), BindingFlags.Instance | BindingFlags.NonPublic)!,
                    Expression.Constant(name),
                    Expression.Constant(rowNumber),
                    Expression.Constant(parentRowNumber));
            }

            private void Expect(string symbol)
            {
                if (!IsSymbol(symbol))
                {
                    // A missing ")" at the end gets its own message; any other wrong token falls
                    // back to Unexpected.
                    throw current.Kind == Kind.End
                        ? new FormatException($"Missing '{symbol}' at the end of \"{text}\".")
                        : Unexpected();
                }
                Next();
            }

            private bool IsSymbol(string symbol) => current.Kind == Kind.Symbol && current.Value == symbol;

            private bool IsWord(string word) => current.Kind == Kind.Name && current.Value.Equals(word, StringComparison.OrdinalIgnoreCase);

            /// <summary>
            /// Position + 1 makes the reported position one-based, matching the other messages.
            /// </summary>
            private FormatException Unexpected() => current.Kind == Kind.End
                ? new FormatException($"Unexpected end of \"{text}\".")
                : new FormatException($"Unexpected '{current.Value}' at position {current.Position + 1} of \"{text}\".");

            /// <summary>
            /// Skips whitespace, then tries number, quoted text, name and symbol in that order;
            /// reaching the end gives an End token with an empty value instead of throwing.
            /// </summary>
            private void Next()
            {
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                int start = position;
                if (position >= text.Length)
                {
                    current = new Token(Kind.End, "", start);
                    return;
                }
                char c = text[position];
                // A leading dot starts a number only before a digit, so ".5" is 0.5, while a lone
                // "." matches no symbol and throws.
                if (char.IsDigit(c) || (c == '.' && position + 1 < text.Length && char.IsDigit(text[position + 1])))
                {
                    while (position < text.Length && char.IsDigit(text[position])) position++;
                    // At most one dot is taken, so "1.2.3" reads as "1.2" followed by the number
                    // ".3", which the parser then rejects.
                    if (position < text.Length && text[position] == '.')
                    {
                        position++;
                        while (position < text.Length && char.IsDigit(text[position])) position++;
                    }
                    current = new Token(Kind.Number, text[start..position], start);
                    return;
                }
                if (c == '\'' || c == '"')
                {
                    current = new Token(Kind.Text, ReadText(c), start);
                    return;
                }
                // The '@' prefix is optional and is dropped from the value; the token position
                // still points at the '@'.
                if (c == '@' || char.IsLetter(c) || c == '_')
                {
                    if (c == '@') position++;
                    int nameStart = position;
                    // "@" at the end or before a digit, as in "@1", has no name to read.
                    if (position >= text.Length || !(char.IsLetter(text[position]) || text[position] == '_'))
                    {
                        throw new FormatException($"A name must follow '@' at position {start + 1} of \"{text}\".");
                    }
                    while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_')) position++;
                    current = new Token(Kind.Name, text[nameStart..position], start);
                    return;
                }
                foreach (var symbol in Symbols)
                {
                    // Comparing by length at this position means a two-character symbol can't
                    // match when only one character is left, e.g. a final "=".
                    if (string.CompareOrdinal(text, position, symbol, 0, symbol.Length) == 0)
                    {
                        position += symbol.Length;
                        current = new Token(Kind.Symbol, symbol, start);
                        return;
                    }
                }
                throw new FormatException($"Unexpected '{c}' at position {start + 1} of \"{text}\".");
            }

            /// <summary>
            /// Reads from the opening quote; only the same quote ends the text or is doubled, so
            /// 'It''s' gives It's and 'say "hi"' keeps its double quotes.
            /// </summary>
            private string ReadText(char quote)
            {
                int start = position;
                position++;
                var value = new System.Text.StringBuilder();
                while (position < text.Length)
                {
                    char c = text[position++];
                    if (c != quote)
                    {
                        value.Append(c);
                    }
                    else if (position < text.Length && text[position] == quote)
                    {
                        value.Append(quote);
                        position++;
                    }
                    else
                    {
                        return value.ToString();
                    }
                }
                // Reaching the end without a closing quote reports where the text opened.
                throw new FormatException($"Text opened at position {start + 1} of \"{text}\" is not closed.");
            }
        }

        /// <summary>
        /// Comparisons, true/false constants and the and/or/not nodes are already bool and pass
        /// through; anything else is converted by ToBool at run time.
        /// </summary>
        private static Expression AsBool(Expression e) =>
            e.Type == typeof(bool) ? e : Expression.Call(Method(nameof(ToBool)), AsObject(e));

        /// <summary>
        /// Boxes bool results so the object-typed helpers accept them; "(a = 1) + 1" therefore
        /// parses but Add throws, as a bool is neither number, date nor text.
        /// </summary>
        private static Expression AsObject(Expression e) =>
            e.Type == typeof(object) ? e : Expression.Convert(e, typeof(object));

        /// <summary>
        /// Looks a helper up by name, so each helper must stay a single, non-overloaded static
        /// non-public method or GetMethod throws an ambiguity error.
        /// </summary>
        private static MethodInfo Method(string name) =>
            typeof(ExpressionParser).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic)!;

        // ---------------------------------------------------------------- run time (called by compiled rules)

        private static object Today() => DateTime.Today;

        /// <summary>
        /// Whitespace-only text is false and "true"/"false" text is read after trimming; other text
        /// such as "yes", and dates, throw.
        /// </summary>
        private static bool ToBool(object? value) => value switch
        {
            null => false,
            bool b => b,
            double d => d != 0,
            string s when s.Trim().Length == 0 => false,
            string s when bool.TryParse(s.Trim(), out var b) => b,
            _ => throw new InvalidOperationException($"'{ToText(value)}' is not a true/false value."),
        };

        /// <summary>
        /// Checks run in a fixed order: null, number, bool, date, then text. So 5 &lt; "$1,500"
        /// compares 5 with 1500, but "10" &lt; "9" compares two texts and is true; null compared
        /// with &lt; or &gt; is always false.
        /// </summary>
        private static bool Compare(object? left, object? right, string op)
        {
            if (left is null || right is null)
            {
                bool equal = IsEmpty(left) && IsEmpty(right);
                return op switch { "==" => equal, "!=" => !equal, _ => false };
            }
            // At least one side must already be a double, which is why two numeric texts fall
            // through to text comparison.
            if ((left is double || right is double) && TryNumber(left, out var a) && TryNumber(right, out var b))
            {
                return Order(op, a.CompareTo(b));
            }
            if ((left is bool || right is bool) && TryBool(left, out var x) && TryBool(right, out var y))
            {
                return op switch
                {
                    "==" => x == y,
                    "!=" => x != y,
                    _ => throw new InvalidOperationException($"True/false values cannot be compared with '{op}'."),
                };
            }
            if ((left is DateTime || right is DateTime) && TryDate(left, out var d1) && TryDate(right, out var d2))
            {
                return Order(op, d1.CompareTo(d2));
            }
            // The fallback turns both sides into text, so a date against non-date text is compared
            // as its "yyyy-MM-dd" form.
            return Order(op, string.Compare(ToText(left), ToText(right), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The last arm covers "&gt;=", which is the only operator left after ParseComparison's
        /// mapping.
        /// </summary>
        private static bool Order(string op, int comparison) => op switch
        {
            "==" => comparison == 0,
            "!=" => comparison != 0,
            "<" => comparison < 0,
            "<=" => comparison <= 0,
            ">" => comparison > 0,
            _ => comparison >= 0,
        };

        /// <summary>
        /// Date arithmetic is tried first on either side, so Today() + "3" adds three days; numbers
        /// need one real double, and otherwise any text side concatenates, so "1" + "2" gives "12"
        /// while 1 + "2" gives 3.
        /// </summary>
        private static object Add(object? left, object? right)
        {
            if (left is DateTime date && TryNumber(right, out var days)) return date.AddDays(days);
            if (right is DateTime date2 && TryNumber(left, out days)) return date2.AddDays(days);
            if ((left is double || right is double) && TryNumber(left, out var a) && TryNumber(right, out var b)) return a + b;
            if (left is string || right is string) return ToText(left) + ToText(right);
            throw CannotCombine("add", left, right);
        }

        /// <summary>
        /// Only a date on the left takes part in date arithmetic, so a number minus a date throws;
        /// unlike Add, "5" - "2" gives 3 because no real double is required.
        /// </summary>
        private static object Subtract(object? left, object? right)
        {
            if (left is DateTime date)
            {
                if (TryNumber(right, out var days)) return date.AddDays(-days);
                if (TryDate(right, out var other)) return (date - other).TotalDays;
            }
            if (TryNumber(left, out var a) && TryNumber(right, out var b)) return a - b;
            throw CannotCombine("subtract", left, right);
        }

        /// <summary>
        /// Numeric text is accepted on both sides, so "$10" * "2" gives 20.
        /// </summary>
        private static object Multiply(object? left, object? right) =>
            TryNumber(left, out var a) && TryNumber(right, out var b) ? a * b : throw CannotCombine("multiply", left, right);

        /// <summary>
        /// Double division does not throw on zero; 1 / 0 gives infinity and 0 / 0 gives NaN.
        /// </summary>
        private static object Divide(object? left, object? right) =>
            TryNumber(left, out var a) && TryNumber(right, out var b) ? a / b : throw CannotCombine("divide", left, right);

        private static object Negate(object? value) =>
            TryNumber(value, out var a) ? -a : throw new InvalidOperationException($"'{ToText(value)}' is not a number.");

        private static InvalidOperationException CannotCombine(string verb, object? left, object? right) =>
            new($"Cannot {verb} '{ToText(left)}' and '{ToText(right)}'.");

        /// <summary>
        /// Only null and zero-length text count as empty; "  " is not empty here.
        /// </summary>
        private static bool IsEmpty(object? value) => value is null || value is string { Length: 0 };

        /// <summary>
        /// Currency signs, percent signs and commas are removed anywhere in the text, so "$1,500"
        /// is 1500 and "50%" is 50, not 0.5. Float allows a sign and exponent, so "-3" and "1e3"
        /// also count; bools and dates never do.
        /// </summary>
        private static bool TryNumber(object? value, out double number)
        {
            number = 0;
            switch (value)
            {
                case double d:
                    number = d;
                    return true;
                case string s:
                    var digits = s.Replace("$", "").Replace("₱", "").Replace("%", "").Replace(",", "").Trim();
                    return digits.Length > 0 && double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only bools and trimmed "true"/"false" text, in any case, qualify.
        /// </summary>
        private static bool TryBool(object? value, out bool result)
        {
            if (value is bool b)
            {
                result = b;
                return true;
            }
            result = false;
            return value is string s && bool.TryParse(s.Trim(), out result);
        }

        /// <summary>
        /// Parsed with invariant culture, so the result does not depend on the machine's culture
        /// settings.
        /// </summary>
        private static bool TryDate(object? value, out DateTime date)
        {
            if (value is DateTime d)
            {
                date = d;
                return true;
            }
            date = default;
            return value is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date);
        }

        /// <summary>
        /// Dates at midnight print without a time; bools print as "True"/"False" and doubles in
        /// invariant form, e.g. "1500" or "0.5".
        /// </summary>
        private static string ToText(object? value) => value switch
        {
            null => "",
            DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? "",
        };
    }
}
