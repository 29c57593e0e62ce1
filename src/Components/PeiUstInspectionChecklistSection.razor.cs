/*
 * Renders a content section with a heading and a sentence that links to a PEI UST inspection
 * checklist example. The link target is taken from the JalvotecTankRiskManagement parameter, and
 * target "_blank" opens it in a new browsing tab or window.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenvotraApi.Shared.Jalvotec;

namespace TorbeLia.Components
{
    public class PeiUstInspectionChecklistSection : ComponentBase
    {
        [Parameter]
        public JalvotecTankRiskManagementModel JalvotecTankRiskManagement { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "jalvotec-content-section");
            builder.AddMarkupContent(2, "<h4 class=\"jalvotec-sub-header\">PEI UST Inspection Checklist </h4>");

            builder.OpenElement(3, "p");
            builder.AddMarkupContent(4, "\r\n        Overview: Click ");
            builder.OpenElement(5, "a");
            builder.AddAttribute(6, "class", "rev-hyperlink-b");
            // The parameter must be set before rendering, because its PeiUstInspectionChecklist
            // property is read here without a null check.
            builder.AddAttribute(7, "href", JalvotecTankRiskManagement.PeiUstInspectionChecklist);
            builder.AddAttribute(8, "target", "_blank");
            builder.AddContent(9, "here");
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n        to see an example of a UST Inspection Checklist produced by the Petroleum Equipment Institute (PEI) Tank\r\n        Installation Committee for owners/operators of underground storage tanks (USTs)\r\n    ");
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
