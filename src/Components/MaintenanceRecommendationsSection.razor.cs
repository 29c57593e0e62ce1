/*
 * Renders a static section with a heading and one sentence that links out to EPA guidance on
 * underground storage tank maintenance.
 */
using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components;

public class MaintenanceRecommendationsSection : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The link opens in a new tab through target _blank, and nothing in the output varies
        // between renders.
        __builder.AddMarkupContent(0, "<div class=\"kato-content-section\"><h4 class=\"kato-sub-header\">Maintenance Recommendations</h4>\r\n    <p>Overview: Click <a class=\"rev-hyperlink-b\" href=\"https://www.epa.gov/ust/preventing-and-detecting-underground-storage-tank-ust-releases\" target=\"_blank\">here</a> to learn more about EPA maintenance recommendations for USTs.</p></div>");
    }
}
