/*
 * Forwards the same KatoRiskManagement model first to CplRiskManagementPartOne and then to
 * ResourceSection, with a line break between them. The order of the two calls fixes their order on
 * the page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenvotraApi.Shared.Kato;

namespace TorbeLia.Components
{
    public class CplRiskManagement : ComponentBase
    {
        /// <summary>
        /// This can be null; it is passed on unchanged, so both child components must handle a null
        /// model.
        /// </summary>
        [Parameter]
        public KatoCplRiskManagementModel? KatoRiskManagement { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CplRiskManagementPartOne>(0);
            builder.AddComponentParameter(1, "KatoRiskManagement", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<KatoCplRiskManagementModel>(KatoRiskManagement));
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenComponent<ResourceSection>(3);
            builder.AddComponentParameter(4, "KatoRiskManagement", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<KatoCplRiskManagementModel>(KatoRiskManagement));
            builder.CloseComponent();
        }
    }
}
