/*
 * Builds a URL by appending escaped key=value pairs to a base path, in the order they were added.
 * Add formats each value with the invariant culture, expands collections into repeated keys and
 * skips nulls. ToString assembles the final text.
 */
using System.Collections;
using System.Globalization;
using System.Text;

namespace ZenvotraTools.StringUtilities;

public class QueryStringBuilder
{
    private readonly string _path;
    private readonly List<KeyValuePair<string, string>> _items = new();

    public QueryStringBuilder(string path)
    {
        _path = path ?? "";
    }

    internal void AddRaw(string key, string value) => _items.Add(new(key, value));

    public override string ToString()
    {
        if (_items.Count == 0) return _path;
        var sb = new StringBuilder(_path);
        // Uses & when the path already contains ?, so "/a?x=1" plus k=2 gives "/a?x=1&k=2". The
        // base path itself is not escaped.
        sb.Append(_path.Contains('?') ? '&' : '?');
        for (int i = 0; i < _items.Count; i++)
        {
            if (i > 0) sb.Append('&');
            sb.Append(Uri.EscapeDataString(_items[i].Key)).Append('=').Append(Uri.EscapeDataString(_items[i].Value));
        }
        return sb.ToString();
    }
}

public static class QueryStringBuilderExtension
{
    public static QueryStringBuilder Add<T>(this QueryStringBuilder b, string key, T value)
    {
        ArgumentNullException.ThrowIfNull(b);
        if (value is null) return b;
        // Strings are collections of char, so they are excluded here. For example, a list {1,
        // null, 2} under key k yields k=1&k=2.
        if (value is not string && value is IEnumerable items)
        {
            foreach (var item in items)
                if (item is not null) b.AddRaw(key, Format(item));
            return b;
        }
        b.AddRaw(key, Format(value));
        return b;
    }

    /// <summary>
    /// DateTime and DateTimeOffset are IFormattable too, so they must be matched before that arm to
    /// get the round-trip "o" format. Bools become lowercase true/false.
    /// </summary>
    private static string Format(object value) => value switch
    {
        string s => s,
        bool bo => bo ? "true" : "false",
        DateTime dt => dt.ToString("o", CultureInfo.InvariantCulture),
        DateTimeOffset dto => dto.ToString("o", CultureInfo.InvariantCulture),
        Enum e => e.ToString(),
        Guid g => g.ToString("D"),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? ""
    };
}
