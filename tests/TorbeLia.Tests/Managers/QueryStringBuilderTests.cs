// The query rules every manager call rests on.
using System.Globalization;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Tests.Managers;

public class QueryStringBuilderTests
{
    [Fact]
    public void Skips_nulls_repeats_list_keys_formats_invariantly_and_escapes()
    {
        var culture = CultureInfo.CurrentCulture;
        // German culture writes 1234.5 as "1234,5", so the dot in the expected URL shows the
        // builder formats with the invariant culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var g = Guid.Parse("0a1b2c3d-0000-4000-8000-000000000001");
            var url = new QueryStringBuilder("/Kato/SaveQuoteSelections")
                .Add("inviteLinkGuid", (Guid?)null).Add("csoGuids", new List<Guid> { g, g })
                .Add("totalDue", 1234.5m).Add("passed", true).Add("today", new DateTime(2024, 3, 5, 0, 0, 0, DateTimeKind.Utc))
                .Add("json", "{\"a\":\"b & c\"}").Add("formNumbers", new List<string> { "CG 00 01" });
            // The null guid adds no key, each list item repeats its key, the date uses the
            // round-trip form, and spaces escape as %20, not +.
            Assert.Equal("/Kato/SaveQuoteSelections?csoGuids=" + g + "&csoGuids=" + g + "&totalDue=1234.5&passed=true"
                + "&today=2024-03-05T00%3A00%3A00.0000000Z&json=%7B%22a%22%3A%22b%20%26%20c%22%7D&formNumbers=CG%2000%2001", url.ToString());
            Assert.Equal("/State/GetAllStates", new QueryStringBuilder("/State/GetAllStates").ToString());
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
