/*
 * Renders a large BlazorStrap modal with DataId "reportCardModal" that presents a report card. The
 * header shows ReportCard.AssessedName. The body shows one boxed section per entry in
 * ReportCardDetailsList, each holding a table of coverage issues or a "No data found" note. A
 * footer Close button targets the modal by the same DataId. Hiding the modal calls HandleOnHide,
 * and the modal instance is captured into the ReportCardModal property.
 */
using BlazorStrap.Shared.Components.Modal;
using BlazorStrap.V5;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;
using ZenvotraApi.Shared.Vetting;

namespace TorbeLia.Components
{
    public class ReportCardModal : ReportCardModalBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BSModal>(0);
            // The footer button's Target uses this same string, so renaming one without the other
            // breaks the Close button.
            builder.AddAttribute(1, "DataId", "reportCardModal");
            builder.AddAttribute(2, "HideOnValidSubmit", false);
            builder.AddAttribute(3, "Size", Size.Large);
            // Without the header close icon, the footer Close button is the explicit way to
            // dismiss the modal in this markup.
            builder.AddAttribute(4, "HasCloseButton", false);
            // HandleOnHide receives the BSModalBase instance that was hidden.
            builder.AddAttribute(5, "OnHide", EventCallback.Factory.Create<BSModalBase>(this, HandleOnHide));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<BSModalHeader>(7);
                modal.AddAttribute(8, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(9, "div");
                    header.AddAttribute(10, "class", "container");
                    header.OpenElement(11, "div");
                    header.AddAttribute(12, "class", "row mt-5 mb-2");
                    header.AddMarkupContent(13, "<div class=\"col-6\"><h1>Report Card</h1></div>\r\n                ");
                    header.OpenElement(14, "div");
                    header.AddAttribute(15, "class", "col-6");
                    header.OpenElement(16, "h5");
                    header.AddAttribute(17, "class", "float-end");
                    header.AddContent(18, "Company: ");
                    // ReportCard must be non-null whenever the header fragment renders.
                    header.AddContent(19, ReportCard.AssessedName);
                    header.CloseElement();
                    header.CloseElement();
                    header.CloseElement();
                    header.CloseElement();
                }));
                modal.CloseComponent();
                modal.AddMarkupContent(20, "\r\n    ");

                modal.OpenComponent<BSModalContent>(21);
                modal.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(23, "div");
                    content.AddAttribute(24, "class", "container");
                    // An empty ReportCardDetailsList leaves the container empty. A null list
                    // throws here because foreach dereferences it.
                    foreach (ReportCardDetailsViewModel details in ReportCardDetailsList)
                    {
                        content.OpenElement(25, "div");
                        content.AddAttribute(26, "class", "row");
                        content.OpenElement(27, "div");
                        content.AddAttribute(28, "class", "col-12");
                        content.OpenElement(29, "div");
                        content.AddAttribute(30, "class", "verified-contractors-box");
                        // The check is made per entry: with three entries of which two have no
                        // issues, two "No data found" headings appear beside one table.
                        if (details.CoverageIssueList.Any())
                        {
                            content.OpenElement(31, "table");
                            content.AddAttribute(32, "class", "table table-striped");
                            content.AddMarkupContent(33, "<thead><tr><th scope=\"col\">Pollution Coverage Issue</th>\r\n                                            <th scope=\"col\">Description</th>\r\n                                            <th scope=\"col\">Pass/Fail</th></tr></thead>\r\n                                    ");
                            content.OpenElement(34, "tbody");
                            // Every row reuses the same sequence numbers, and no key is set, so
                            // Blazor matches rows by position when the list changes.
                            foreach (var issue in details.CoverageIssueList)
                            {
                                content.OpenElement(35, "tr");
                                content.OpenElement(36, "td");
                                content.AddContent(37, issue.CoverageIssueName);
                                content.CloseElement();
                                content.AddMarkupContent(38, "\r\n                                                ");
                                content.OpenElement(39, "td");
                                content.AddContent(40, issue.CoverageIssueDescription);
                                content.CloseElement();
                                content.AddMarkupContent(41, "\r\n                                                ");
                                content.OpenElement(42, "td");
                                // CoveredText is shown unchanged in the Pass/Fail column; this
                                // code does not map it to a pass or fail value.
                                content.AddContent(43, issue.CoveredText);
                                content.CloseElement();
                                content.CloseElement();
                            }
                            content.CloseElement();
                            content.CloseElement();
                        }
                        else
                        {
                            content.AddMarkupContent(44, "<h5 class=\"p-5\">No data found</h5>");
                        }
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                    }
                    content.CloseElement();
                }));
                modal.CloseComponent();
                modal.AddMarkupContent(45, "\r\n    ");

                modal.OpenComponent<BSModalFooter>(46);
                modal.AddAttribute(47, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<BSButton>(48);
                    footer.AddAttribute(49, "Class", "btn btn-secondary");
                    footer.AddAttribute(50, "Target", "reportCardModal");
                    footer.AddAttribute(51, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(52, "Close");
                    }));
                    footer.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            // ReportCardModal stays unassigned until this component has rendered once.
            builder.AddComponentReferenceCapture(53, component => ReportCardModal = (BSModal)component);
            builder.CloseComponent();
        }
    }
}
