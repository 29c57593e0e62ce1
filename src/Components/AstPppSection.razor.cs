/*
 * Renders a fixed sub-header and a "Learn More" link that opens the AstPpp address from
 * KatoTankRiskManagement in a new tab.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.Text.Json;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Kato;
using UtilityParsersStandard;

namespace TorbeLia.Components
{
    public class AstPppSection : ComponentBase
    {
        [Parameter]
        public KatoTankRiskManagementModel? KatoTankRiskManagement { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "kato-content-section");
            builder.AddMarkupContent(2, "<h4 class=\"kato-sub-header\">AST Pollution Prevention Practice</h4>");
            builder.OpenElement(3, "a");
            builder.AddAttribute(4, "class", "rev-hyperlink-b");
            // The model is nullable; when it is null, the link element and its text are still
            // rendered.
            builder.AddAttribute(5, "href", KatoTankRiskManagement?.AstPpp);
            builder.AddAttribute(6, "target", "_blank");
            builder.AddContent(7, "Learn More");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
