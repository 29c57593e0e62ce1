/*
 * Runs rules through ExpressionParser over a VariableHolder: Survey fills a fresh holder with one
 * value of each stored kind, and Evaluate parses with ParseBool, compiles and invokes at once. Bad
 * syntax and unknown names fail inside ParseBool, while values that cannot be combined fail only
 * when the compiled delegate runs.
 */
using FlexLibrary;

namespace TorbeLia.Tests.FlexLibrary;

/// <summary>The survey rules: FlexLibrary's ExpressionParser reading a VariableHolder.</summary>
public class ExpressionParserTests
{
    /// <summary>
    /// A new holder on each call, so no case sees values set by another case.
    /// </summary>
    private static VariableHolder Survey()
    {
        var holder = new VariableHolder();
        holder.SetVariable("Revenue", 1500d);
        holder.SetVariable("InsuredState", "TX");
        holder.SetVariable("Comment", (string?)null);
        holder.SetVariable("IsRenewal", true);
        holder.SetVariable("EffectiveDate", new DateTime(2024, 1, 15));
        return holder;
    }

    /// <summary>
    /// Parsing, compiling and invoking together means each call reads the holder's row and values
    /// as they are at that moment.
    /// </summary>
    private static bool Evaluate(VariableHolder holder, string rule) =>
        new ExpressionParser(holder).ParseBool(rule).Compile().Invoke();

    /// <summary>
    /// Traced: 2 + 1500 * 2 = 3002 needs multiplication first, and 10 - 4 - 3 = 3 needs subtraction
    /// run left to right. 15 January minus 1 January is 14 days. As text, '2024-01-15' sorts before
    /// '2024-1-9', so the false result shows a date comparison.
    /// </summary>
    [Theory]
    [InlineData("Revenue = '$1,500.00'", true)]               // number with numeric text
    [InlineData("@Revenue < 1500", false)]                     // number ordering, @ prefix
    [InlineData("InsuredState = 'tx'", true)]                  // text equality ignores case
    [InlineData("InsuredState > \"ta\"", true)]                // text ordering ignores case
    [InlineData("'10' < '9'", true)]                           // two texts compare as text
    [InlineData("'O''Hara' = \"o'hara\"", true)]               // both quote styles, doubled quote
    [InlineData("Comment = '' and Comment != 'x'", true)]      // null value equals empty text only
    [InlineData("IsRenewal = 'true' and IsRenewal <> false", true)]
    [InlineData("EffectiveDate = '01/15/2024'", true)]         // date with date text in another format
    [InlineData("EffectiveDate < '2024-1-9'", false)]          // compared as dates, not as text
    [InlineData("EffectiveDate + 10 = '2024-01-25' and EffectiveDate - '2024-01-01' = 14", true)]
    [InlineData("Today() > EffectiveDate", true)]
    [InlineData("2 + Revenue * 2 = 3002 and 10 - 4 - 3 = 3 and -Revenue < 0", true)]
    public void Compares_by_the_stored_type(string rule, bool expected)
    {
        Assert.Equal(expected, Evaluate(Survey(), rule));
    }

    /// <summary>
    /// "true or false and false" is true or (false), which is true; grouping or first would give
    /// false.
    /// </summary>
    [Theory]
    [InlineData("true or false and false", true)]    // and binds tighter than or
    [InlineData("not false and false", false)]       // not binds tighter than and
    [InlineData("(TRUE Or false) AND false", false)] // parentheses, words in any case
    [InlineData("!(true && false) || false", true)]  // symbol forms
    public void Combines_with_and_or_not(string rule, bool expected)
    {
        Assert.Equal(expected, Evaluate(new VariableHolder(), rule));
    }

    [Fact]
    public void Row_value_comes_before_top_level_only_for_the_same_parent_row()
    {
        var holder = new VariableHolder();
        holder.SetVariable("TankSize", 500d);
        // Besides the top-level 500, a value of 1000 is stored for row 2 under parent row 1.
        holder.SetVariable("TankSize", 2, 1, 1000d);

        holder.SetRowNumber(2);
        holder.SetParentRowNumber(1);
        // The lowercase name still matches, and with row 2 under parent 1 the row value 1000 wins
        // over 500.
        Assert.True(Evaluate(holder, "tanksize = 1000"));

        // Under parent 3 no row value matches, so the top-level 500 is read.
        holder.SetParentRowNumber(3);
        Assert.True(Evaluate(holder, "TankSize = 500"));
    }

    [Fact]
    public void Compiled_rule_keeps_the_row_of_parse_time_and_reads_current_values()
    {
        var holder = new VariableHolder();
        holder.SetVariable("Zip", 3, 1, "12345");
        holder.SetRowNumber(3);
        holder.SetParentRowNumber(1);
        var rule = new ExpressionParser(holder).ParseBool("Zip = '54321'").Compile();

        // After compiling, the holder's row moves, yet the rule still reads row 3 and sees the
        // value stored there.
        holder.SetRowNumber(0);
        holder.SetVariable("Zip", 3, 1, "54321");

        Assert.True(rule());
    }

    [Fact]
    public void Unknown_name_throws_MissingVariableException_even_where_not_evaluated()
    {
        var holder = new VariableHolder();
        holder.SetVariable("TankSize", 2, 1, 1000d); // a row value is not seen at top level

        // Names are checked while parsing, so this throws even though "true or" never reaches
        // TankSize, which exists only as a row value.
        var ex = Assert.Throws<MissingVariableException>(() => new ExpressionParser(holder).ParseBool("true or TankSize > 1"));

        Assert.Equal("TankSize", ex.VariableName);
        Assert.Contains("TankSize", ex.Message);
    }

    [Fact]
    public void ClearVariables_forgets_values_and_the_row()
    {
        var holder = new VariableHolder();
        holder.SetVariable("IsRenewal", true);
        var rule = new ExpressionParser(holder).ParseBool("IsRenewal").Compile();
        holder.SetVariable("Name", 1, 1, "row");
        holder.SetRowNumber(1);
        holder.SetParentRowNumber(1);

        holder.ClearVariables();

        // The compiled rule looks its name up when it runs, and after clearing it finds nothing.
        Assert.Throws<MissingVariableException>(() => rule());
        holder.SetVariable("Name", 1, 1, "row");
        holder.SetVariable("Name", "top");
        // The row 1 value is not chosen, so clearing also reset the row numbers set before.
        Assert.True(Evaluate(holder, "Name = 'top'"));
    }

    /// <summary>
    /// Cases: empty text, an unclosed parenthesis, an unclosed quote, two values with no operator,
    /// a single &amp; and an unknown function.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("(true")]
    [InlineData("InsuredState = 'open")]
    [InlineData("true true")]
    [InlineData("1 & 1")]
    [InlineData("Foo() = 1")]
    public void Bad_text_throws_FormatException(string rule)
    {
        Assert.Throws<FormatException>(() => new ExpressionParser(Survey()).ParseBool(rule));
    }

    [Theory]
    [InlineData("IsRenewal < true")]
    [InlineData("InsuredState")]
    [InlineData("InsuredState * 2 = 1")]
    public void Values_that_cannot_be_combined_throw_when_run(string rule)
    {
        // Parsing and compiling these succeed; only running them fails.
        var func = new ExpressionParser(Survey()).ParseBool(rule).Compile();

        Assert.Throws<InvalidOperationException>(() => func());
    }
}
