/*
 * Renders the checklist section: a fixed heading and description, then a link whose address is
 * read from the MitigationChecklist value of the model passed in.
 */
using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components;

public class MitigationChecklistSection : ComponentBase
{
    /// <summary>
    /// Supplied by the parent component and may be null, which the render handles with the
    /// null-conditional read below.
    /// </summary>
    [Parameter]
    public ZenvotraApi.Shared.Kato.KatoTankRiskManagementModel KatoTankRiskManagement { get; set; }
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "kato-content-section");
        __builder.AddMarkupContent(2, "<h4 class=\"kato-sub-header\">Exposure & Risk Mitigation Checklist</h4>\r\n    ");
        __builder.AddMarkupContent(3, "<p>\r\n        Overview: This short Questionnaire is used to identify potential environmental exposures tank owners/operators may face.\r\n        The information is used to provide best practices for managing environmental risks.\r\n    </p>\r\n    ");
        __builder.OpenElement(4, "a");
        __builder.AddAttribute(5, "class", "rev-hyperlink-b");
        // When the model is null, the href value is null, and Blazor leaves a null-valued
        // attribute off the element, so the link renders with no destination.
        __builder.AddAttribute(6, "href", KatoTankRiskManagement?.MitigationChecklist);
        __builder.AddAttribute(7, "target", "_blank");
        __builder.AddContent(8, "See questionnaire");
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
