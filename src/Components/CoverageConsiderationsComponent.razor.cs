/*
 * A routable page bound to a GUID in the URL. It renders the Kato header and then two coverage
 * sections. When KatoCoverageConsiderations has tank data, the tank section components receive
 * that model; otherwise the CPL sections render without parameters. If KatoCoverageConsiderations
 * is null, only the header and the Next link appear.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenvotraApi.Shared.Kato;

namespace TorbeLia.Components
{
    /// <summary>
    /// The :guid constraint means a URL whose last segment is not a GUID does not match this page.
    /// A matching value is bound to PolicyProspectGuid.
    /// </summary>
    [Route("/Kato/CoverageConsiderations/{PolicyProspectGuid:guid}")]
    public class CoverageConsiderationsComponent : CoverageConsiderationsComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenComponent<TorbeLia.Components.Kato.KatoHeader>(2);
            builder.AddComponentParameter(3, "NavModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<KatoNavBarModel>(NavModel));
            builder.AddComponentParameter(4, "PolicyProspectGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Guid>(PolicyProspectGuid));
            builder.CloseComponent();
            // While the model is null, no section renders; the header and the Next link still do.
            if (KatoCoverageConsiderations != null)
            {
                // Section one is chosen solely by whether tank data is present.
                if (KatoCoverageConsiderations.TankCoverageConsiderations != null)
                {
                    builder.OpenComponent<TankCoverageConsiderationsSectionOne>(5);
                    builder.AddComponentParameter(6, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<KatoTankCoverageConsiderationsModel>(KatoCoverageConsiderations.TankCoverageConsiderations));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<CplCoverageConsiderationsSectionOne>(7);
                    builder.CloseComponent();
                }

                // The same test is repeated here, so section two always comes from the same family
                // as section one.
                if (KatoCoverageConsiderations.TankCoverageConsiderations != null)
                {
                    builder.OpenComponent<TankCoverageConsiderationsSectionTwo>(8);
                    builder.AddComponentParameter(9, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<KatoTankCoverageConsiderationsModel>(KatoCoverageConsiderations.TankCoverageConsiderations));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<CplCoverageConsiderationsSectionTwo>(10);
                    builder.CloseComponent();
                }
            }
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "container-xl");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row justify-content-end my-3");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-auto");
            builder.OpenElement(17, "a");
            builder.AddAttribute(18, "class", "split-button");
            // Guid.ToString() uses the default hyphenated form, for example
            // "/Kato/RiskManagement/1b4e28ba-2fa1-11d2-883f-0016d3cca427".
            builder.AddAttribute(19, "href", $"/Kato/RiskManagement/{PolicyProspectGuid.ToString()}");
            builder.AddMarkupContent(20, "<span class=\"left\">Next</span>\r\n                    ");
            builder.AddMarkupContent(21, "<span class=\"right\"><span class=\"fa fa-angle-right\"></span></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The last five closes end, in order, the anchor, the col-auto div, the row div, the
            // container-xl div and the outer container-fluid div opened at the top.
            builder.CloseElement();
        }
    }
}
