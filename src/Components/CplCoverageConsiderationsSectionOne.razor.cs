/*
 * Renders fixed explanatory content on contractor insurance. An intro paragraph is followed by a
 * "Things to Consider" heading and two columns, "Project vs. Annual" and "Professional Liability".
 * Each column ends with a "review." link that opens a document held in one of the two public
 * string fields. Apart from those two link targets, all text is static.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TorbeLia.Components
{
    public class CplCoverageConsiderationsSectionOne : ComponentBase
    {
        /// <summary>
        /// Target of the "Project vs. Annual" review link. This is a plain field, not a [Parameter]
        /// property, so it cannot be set from a parent's markup attributes.
        /// </summary>
        public string ProjectVsAnnual = "https://documents.example/public/CPL%20Project%20Policy%20vs.%20Practice%20Policy.pdf";
        /// <summary>
        /// Target of the "Professional Liability" review link; like the field above, it cannot be
        /// set through markup attributes.
        /// </summary>
        public string ProfessionalLiability = "https://documents.example/public/Professional%20Liability%20for%20Contractors.pdf";
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This intro block sits outside the container-xl div opened below, so it is not
            // constrained by that container's width.
            builder.AddMarkupContent(0, "<div class=\"row align-items-center\"><div class=\"col-auto\"><div class=\"kato-content-section\"><p>\r\n                For contractors, insurance needs can vary widely depending on the nature of their work and the potential risks involved.\r\n                It\'s essential for contractors to consider all available insurance options to ensure they have adequate coverage for their\r\n                specific needs. By taking the time to evaluate their risks and invest in the right insurance policies, contractors can protect\r\n                themselves, their employees, and their clients from potential financial losses.\r\n            </p></div></div></div>\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "container-xl");
            // Static header row, inserted as one unencoded markup block.
            builder.AddMarkupContent(3, "<div class=\"row pb-3\"><div class=\"col-lg-4 col-12\"><div class=\"risk-management-header\"><h4>Things to Consider</h4></div></div></div>\r\n    ");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-lg-6");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "kato-content-section");
            builder.AddMarkupContent(10, "<h4 class=\"kato-sub-header\">\r\n                    Project vs. Annual\r\n                </h4>\r\n                ");
            builder.AddMarkupContent(11, "<p>\r\n                    An increasing number of project owners are requiring pollution coverage, and there are two ways for your insured to meet that\r\n                    need. A policy can be written just for a specific project, which provides the benefit of specific compliance and limits that\r\n                    would not be eroded by claims on other projects.\r\n                </p>\r\n                ");
            builder.AddMarkupContent(12, "<p>\r\n                    Alternatively, as the demand for coverage expands, your client may find significant savings by purchasing a blanket annual\r\n                    policy to cover all of their projects. This can become a point of leverage when they are bidding against other contractors,\r\n                    and they can already check that box.\r\n                </p>\r\n                ");
            // This paragraph is built element by element, not as one markup string, because the
            // anchor's href comes from a field.
            builder.OpenElement(13, "p");
            builder.AddMarkupContent(14, "\r\n                    For additional details, please ");
            builder.OpenElement(15, "a");
            builder.AddAttribute(16, "href", ProjectVsAnnual);
            // With target "_blank" the document opens in a new browser tab or window.
            builder.AddAttribute(17, "target", "_blank");
            builder.AddContent(18, "review.");
            builder.CloseElement();
            // These three closes end the paragraph, the content section and the first col-lg-6
            // column. The row stays open for the second column.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Whitespace markup between the two columns; it does not change which elements exist.
            builder.AddMarkupContent(19, "\r\n        ");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-lg-6");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "kato-content-section");
            builder.AddMarkupContent(24, "<h4 class=\"kato-sub-header\">\r\n                    Professional Liability\r\n                </h4>\r\n                ");
            builder.AddMarkupContent(25, "<p>\r\n                    Professional Liability for contractors is not a one-size-ﬁts-all coverage. Contractors can have a broad range of\r\n                    professional responsibilities, varying in their degree of exposure, and it is critical to understand their scope of\r\n                    services to appropriately place coverage that meets their needs. Many pollution policies include some limited\r\n                    professional coverage (see our DCAT analysis for more on this), or your client may want to pursue a combined\r\n                    policy or a stand alone professional policy to meet their needs.\r\n                </p>\r\n                ");
            builder.OpenElement(26, "p");
            builder.AddMarkupContent(27, "\r\n                    For additional details, please ");
            builder.OpenElement(28, "a");
            builder.AddAttribute(29, "href", ProfessionalLiability);
            builder.AddAttribute(30, "target", "_blank");
            builder.AddContent(31, "review.");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The final closes end the anchor, paragraph, content section, second column, row and,
            // last, the container-xl div.
            builder.CloseElement();
        }
    }
}
