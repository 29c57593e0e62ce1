/*
 * Two unrelated helpers: a lookup that maps a file extension or file name to a media type, and a
 * calculation that widens a set of amounts into a rounded low-high band. Both return a usable
 * default instead of throwing for blank or empty input.
 */
namespace UtilityParsersStandard;

public static class Mime
{
    /// <summary>
    /// Keys have no leading dot and are matched regardless of case.
    /// </summary>
    private static readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase)
    {
        ["pdf"] = "application/pdf",
        ["txt"] = "text/plain",
        ["htm"] = "text/html",
        ["html"] = "text/html",
        ["csv"] = "text/csv",
        ["json"] = "application/json",
        ["xml"] = "application/xml",
        ["zip"] = "application/zip",
        ["doc"] = "application/msword",
        ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
        ["xls"] = "application/vnd.ms-excel",
        ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        ["ppt"] = "application/vnd.ms-powerpoint",
        ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
        ["png"] = "image/png",
        ["jpg"] = "image/jpeg",
        ["jpeg"] = "image/jpeg",
        ["gif"] = "image/gif",
        ["svg"] = "image/svg+xml",
        ["tif"] = "image/tiff",
        ["tiff"] = "image/tiff",
        ["mp4"] = "video/mp4",
        ["dwg"] = "image/vnd.dwg",
        ["dxf"] = "image/vnd.dxf",
    };

    /// <summary>
    /// Takes a bare extension, one with a dot, or a whole file name: "report.PDF" gives
    /// application/pdf, "archive.tar.gz" uses "gz" and falls back to application/octet-stream.
    /// </summary>
    public static string GetTypeByExtension(string extension)
    {
        if (string.IsNullOrWhiteSpace(extension)) return "application/octet-stream";
        var ext = extension.Trim();
        var dot = ext.LastIndexOf('.');
        if (dot >= 0) ext = ext[(dot + 1)..];
        return Types.TryGetValue(ext, out var type) ? type : "application/octet-stream";
    }
}

public class ScaledAmounts
{
    public decimal LowestValueScaled { get; set; }
    public decimal HighestValueScaled { get; set; }
}

public static class ScaleNumerics
{
    // A price band around the given amounts: 10% below the lowest and 10% above the highest,
    // rounded outward to two significant digits (1234 -> 1100-1400).
    public static ScaledAmounts FindScaledAmounts(decimal[] amounts)
    {
        // Null or empty input gives 0 for both ends instead of throwing on Min.
        if (amounts is null || amounts.Length == 0) return new ScaledAmounts();
        decimal low = amounts.Min() * 0.9m;
        decimal high = amounts.Max() * 1.1m;
        return new ScaledAmounts
        {
            LowestValueScaled = Round(low, up: false),
            HighestValueScaled = Round(high, up: true),
        };
    }

    /// <summary>
    /// The step grows by tens until the value is under 100 steps, leaving two leading digits:
    /// 1357.4 uses step 100, 13.574 is raised to 14, giving 1400; values under 100 round to whole
    /// numbers.
    /// </summary>
    private static decimal Round(decimal value, bool up)
    {
        if (value == 0) return 0;
        decimal abs = Math.Abs(value);
        decimal step = 1;
        while (abs >= step * 100) step *= 10;
        decimal scaled = value / step;
        scaled = up ? Math.Ceiling(scaled) : Math.Floor(scaled);
        return scaled * step;
    }
}
