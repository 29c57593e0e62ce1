/*
 * Renders one fixed HTML block inside a gray container: two columns headed "Multi-Year Terms" and
 * "Limits and Retentions". No data or members from the base class are used.
 */
using FlexLibrary.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TorbeLia.Components
{
    public class CplCoverageConsiderationsSectionTwo : CplCoverageConsiderationsSectionTwoBase
    {
       protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The whole section is a single markup frame with sequence number 0. Blazor therefore
            // treats it as one static node and never diffs its inner content between renders.
            builder.AddMarkupContent(0, "<div class=\"gray-container my-5\"><div class=\"row\"><div class=\"col-md-6 col-12\"><div class=\"kato-content-section\"><h4 class=\"kato-sub-header\">\r\n                    Multi-Year Terms\r\n                </h4>\r\n                <p>\r\n                    Many carriers now offer terms longer than a single year. Contractors Pollution Liability policies are typically\r\n                    written on a flat-rated basis and priced on revenues. That means that a growing contractor can take advantage of\r\n                    today’s business size and grow their company without paying additional for their pollution insurance.\r\n                </p></div></div>\r\n        <div class=\"col-md-6 col-12\"><div class=\"kato-content-section\"><h4 class=\"kato-sub-header\">\r\n                    Limits and Retentions\r\n                </h4>\r\n                <p>\r\n                    Contractors should consider the limits that are being required of them by project owners. Per project aggregate limits are\r\n                    often available to address a specific project, but they want to have sufficient capacity to meet most of their contractual\r\n                    obligations without an additional purchase. It is also important to understand that, when it comes to pollution coverage,\r\n                    buying a higher deductible does not impact pricing the same way that it does for other lines of coverage.\r\n                </p></div></div></div></div>");
        }
    }
}
