/*
 * Routable page that shows the coverage options for one policy prospect, identified by the GUID in
 * the URL. It renders KatoHeader, then a fixed intro and then KatoSummaryTable fed from
 * KatoQuoteOptions. When there are no carrier summaries, a "no options" message appears instead. A
 * column chart follows only when GraphData has items. A Next link ends the page and carries the
 * same PolicyProspectGuid on to the DCAT analysis route.
 */
using BlazorStrap.V5;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq;
using ZenvotraApi.NonDbLogging;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.Policy;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Components.Kato;

namespace TorbeLia.Components
{
    /// <summary>
    /// The :guid constraint makes the route match only segments that parse as a GUID, and the value
    /// binds to the PolicyProspectGuid parameter.
    /// </summary>
    [Route("/Kato/QuoteOptions/{PolicyProspectGuid:guid}")]
    public class QuoteOptionsComponent : QuoteOptionsComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");

            // The header receives the same PolicyProspectGuid as the page, together with NavModel.
            builder.OpenComponent<KatoHeader>(2);
            builder.AddAttribute(3, "NavModel", NavModel);
            builder.AddAttribute(4, "PolicyProspectGuid", PolicyProspectGuid);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n    ");
            builder.AddMarkupContent(6, "<div class=\"row\"><div class=\"col\"><div class=\"kato-content-section\"><h4 class=\"kato-sub-header\">Coverage Options</h4>\r\n                <p>\r\n                    Below are the various options available. Different carriers may be represented, and each carrier may also offer\r\n                    different limits and deductible options.\r\n                </p></div></div></div>\r\n    ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row justify-content-center mb-3");
            // The null check short-circuits before Any(), but CarrierSummaries itself must be
            // non-null once KatoQuoteOptions is set. An empty list falls through to the fallback
            // message.
            if (KatoQuoteOptions != null && KatoQuoteOptions.CarrierSummaries.Any())
            {
                builder.OpenComponent<KatoSummaryTable>(9);
                builder.AddAttribute(10, "PolicyProspectGuid", PolicyProspectGuid);
                // The scenario enum travels with the summaries so the table gets both from the
                // same KatoQuoteOptions instance.
                builder.AddAttribute(11, "CarrierSummaryScenarioEnum", KatoQuoteOptions.CarrierSummaryScenario);
                builder.AddAttribute(12, "CarrierSummaries", KatoQuoteOptions.CarrierSummaries);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(13, "<div class=\"col-12\"><p>No quote options available.</p></div>");
            }
            builder.CloseElement();

            // When GraphData is null or empty, the whole chart row, heading included, is left out
            // rather than shown empty.
            if (GraphData != null && GraphData.Any())
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "row mb-3");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "col-12 col-md-6");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "kato-content-section");
                builder.AddMarkupContent(20, "<h4 class=\"kato-sub-header\">PREMIUM BENCHMARKING goes here</h4>\r\n                    ");
                builder.OpenComponent<ColumnChartComponent>(21);
                builder.AddAttribute(22, "GraphData", GraphData);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "row justify-content-end my-3");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "col-auto");
            builder.OpenElement(27, "a");
            builder.AddAttribute(28, "class", "split-button");
            // Guid.ToString() uses the default hyphenated 36-character form, giving a path such as
            // "/Kato/DCATAnalysis/" followed by that GUID.
            builder.AddAttribute(29, "href", "/Kato/DCATAnalysis/" + PolicyProspectGuid.ToString());
            builder.AddMarkupContent(30, "<span class=\"left\">Next</span>\r\n                ");
            builder.AddMarkupContent(31, "<span class=\"right\"><span class=\"fa fa-angle-right\"></span></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the outer container-fluid div that wraps every section of the page.
            builder.CloseElement();
        }
    }
}
