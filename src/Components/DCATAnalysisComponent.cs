/*
 * Renders the DCAT analysis page for the policy prospect whose guid is in the route, using data
 * and handlers from DCATAnalysisComponentBase. It draws nothing while DataIsLoading is true. After
 * that it shows the shared header, an explanation with a companion link, a download link when a
 * DCAT exists, a fixed CERC paragraph, and a Next link that carries the same guid on to the
 * coverage considerations page.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Components.Kato;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
    /// <summary>
    /// The guid constraint means only URLs whose last segment parses as a Guid reach this page, and
    /// that value binds to PolicyProspectGuid.
    /// </summary>
    [Route("/Kato/DCATAnalysis/{PolicyProspectGuid:guid}")]
    public class DCATAnalysisComponent : DCATAnalysisComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element is opened leaves the render tree empty, so the page
            // appears only on a render where the flag is false.
            if (DataIsLoading)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid g-0");
            builder.OpenComponent<KatoHeader>(2);
            builder.AddComponentParameter(3, "NavModel", NavModel);
            builder.AddComponentParameter(4, "PolicyProspectGuid", PolicyProspectGuid);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n        ");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-md-6 col-12");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "kato-content-section");
            builder.AddMarkupContent(12, "<h4 class=\"kato-sub-header\">Your Policy Explained</h4>\r\n                    ");
            builder.AddMarkupContent(13, "<p>\r\n                        This Dynamic Coverage Analysis Tool (or DCAT) has been prepared just for this particular situation.\r\n                        It includes analysis of all of the forms and endorsements being quoted, and provides a summary of\r\n                        the coverage being offered.\r\n                    </p>\r\n                    ");
            builder.OpenElement(14, "a");
            builder.AddAttribute(15, "class", "rev-hyperlink-b");
            builder.AddAttribute(16, "href", KatoDCATAnalysis.DcatCompanionLink);
            builder.AddAttribute(17, "target", "_blank");
            builder.AddContent(18, "View our DCAT Companion");
            // These three closes end the anchor, the content section and the left column, in that
            // order, so the row stays open for the right column.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n            ");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-md-6 col-12");
            // The download link appears only when an analysis is loaded and it reports a DCAT.
            // Otherwise the right column renders as an empty div, which keeps the two-column
            // layout.
            if (KatoDCATAnalysis != null && KatoDCATAnalysis.HasDcat)
            {
                builder.OpenElement(22, "a");
                builder.AddAttribute(23, "class", "download-dcat rev-hyperlink-b");
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after DownloadDcat finishes.
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadDcat));
                builder.AddMarkupContent(25, "<img src=\"https://assets.example/images/DCATlogo.png\" alt=\"dcatlogo\"><br>\r\n                            Download DCAT <span class=\"fa fa-download\"></span>");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n        ");

            // The static CERC text is emitted as one markup block, so the diff treats it as a
            // single frame.
            builder.AddMarkupContent(27, "<div class=\"row\"><div class=\"col-12\"><div class=\"kato-content-section\"><h4 class=\"kato-sub-header\">CERC</h4>\r\n                    <p>\r\n                        Certified Environmentally Responsible Contractor (CERC) is a certification program that distinguishes contractors\r\n                        who mitigate their environmental risks through training and financial responsibility. Environmental incidents\r\n                        at properties have the ability to severely impact the schedule and financing of a project. A CERC certified\r\n                        contractor is trained to prevent environmental incidents from happening and has the financial backing via\r\n                        insurance to cleanup incidents should they occur as a result of their contracting operations.\r\n                        Visit <a class=\"rev-hyperlink-b\" href=\"https://certification.example\" target=\"_blank\">certification.example</a> for more information.\r\n                    </p></div></div></div>\r\n        ");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "row justify-content-end my-3");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-auto");
            builder.OpenElement(32, "a");
            builder.AddAttribute(33, "class", "split-button");
            // Guid.ToString yields the 36-character hyphenated form, so the Next link keeps the
            // same prospect in its path.
            builder.AddAttribute(34, "href", "/Kato/CoverageConsiderations/" + PolicyProspectGuid.ToString());
            builder.AddMarkupContent(35, "<span class=\"left\">Next</span>\r\n                    ");
            builder.AddMarkupContent(36, "<span class=\"right\"><span class=\"fa fa-angle-right\"></span></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // This last close ends the outer container-fluid div opened at the top.
            builder.CloseElement();
        }
    }
}
