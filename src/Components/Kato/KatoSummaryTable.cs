/*
 * Renders a column per non-null carrier summary, each holding an HTML table whose rows are fields
 * and whose columns are that carrier's options, with optional contingency and PDF download links
 * under the table. The render tree is built by hand on a RenderTreeBuilder. CarrierSummaries,
 * CarrierSummaryScenarioEnum and the handlers RadioChanged, DownloadFile and
 * DownloadFileFromFileStorage come from KatoSummaryTableBase. The scenario value decides which
 * extra parts appear: Review and Select add a Commission row, Select adds a radio row and hides
 * the PDF links, and only Review adds the contingency panel. Clicks and radio changes go back to
 * the base class through EventCallbacks bound to this component.
 */
using System;
using System.Linq;
using BlazorStrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ZenvotraApi.Shared.Enums;
using TorbeLia.Helpers;

namespace TorbeLia.Components.Kato;

public class KatoSummaryTable : KatoSummaryTableBase
{
    /// <summary>
    /// Sequence numbers are literals fixed per call site, so every loop iteration reuses the same
    /// numbers. Blazor's diff matches frames by these numbers, so each call site needs its own
    /// number and it must stay the same between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // A null list renders nothing at all, and null entries inside it are skipped by the Where
        // filter instead of failing on member access.
        if (CarrierSummaries != null)
        {
            foreach (var carrierSummary in CarrierSummaries.Where(x => x != null))
            {
                // Each carrier gets its own auto-width grid column that wraps the table and every
                // link or panel below it; it stays open until the end of the loop body.
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "col-auto");

                __builder.OpenElement(2, "table");
                __builder.AddAttribute(3, "class", "table kato-table");

                __builder.OpenElement(4, "thead");
                __builder.OpenElement(5, "tr");
                __builder.OpenElement(6, "th");
                // HeaderLength is taken from the summary and is not derived here; body rows have
                // one label cell plus one cell per option, for example four cells for three
                // options.
                __builder.AddAttribute(7, "colspan", carrierSummary.HeaderLength);

                __builder.OpenElement(8, "h4");
                __builder.AddContent(9, carrierSummary.CarrierName);
                __builder.CloseElement(); // h4
                __builder.CloseElement(); // th
                __builder.CloseElement(); // tr
                __builder.CloseElement(); // thead
                // Whitespace frames only keep the rendered markup spaced like a template and carry
                // no content.
                __builder.AddMarkupContent(10, "\r\n                ");

                __builder.OpenElement(11, "tbody");

                // When Options is null the body gets a single placeholder row instead; an empty
                // but non-null list still takes this branch and yields rows holding only their
                // label cells.
                if (carrierSummary.Options != null)
                {
                    // Each row is a label cell followed by one cell per option, and every row
                    // walks Options in the same order, so the nth cell of each row describes the
                    // same option and options read as columns.
                    __builder.OpenElement(12, "tr");
                    __builder.AddMarkupContent(13, "<td>Options</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(14, "td");
                        __builder.AddContent(15, option.Letter);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr
                    __builder.AddMarkupContent(16, "\r\n                        ");

                    __builder.OpenElement(17, "tr");
                    __builder.AddMarkupContent(18, "<td>Limits</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(19, "td");
                        __builder.AddContent(20, option.Limits);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr
                    __builder.AddMarkupContent(21, "\r\n                        ");

                    __builder.OpenElement(22, "tr");
                    __builder.AddMarkupContent(23, "<td>Retention</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(24, "td");
                        __builder.AddContent(25, option.Retention);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr
                    __builder.AddMarkupContent(26, "\r\n                        ");

                    __builder.OpenElement(27, "tr");
                    __builder.AddMarkupContent(28, "<td>Term</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(29, "td");
                        __builder.AddContent(30, option.Term);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr

                    // Commission appears only in the Review and Select scenarios; in any other
                    // scenario the table goes straight from Term to Premium.
                    if (CarrierSummaryScenarioEnum == KatoCarrierSummaryScenarioEnum.Review ||
                        CarrierSummaryScenarioEnum == KatoCarrierSummaryScenarioEnum.Select)
                    {
                        __builder.OpenElement(31, "tr");
                        __builder.AddMarkupContent(32, "<td>Commission</td>");
                        foreach (var option in carrierSummary.Options)
                        {
                            __builder.OpenElement(33, "td");
                            __builder.AddContent(34, option.Commission);
                            __builder.CloseElement(); // td
                        }

                        __builder.CloseElement(); // tr
                    }

                    __builder.OpenElement(35, "tr");
                    __builder.AddMarkupContent(36, "<td>Premium</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(37, "td");
                        __builder.AddContent(38, option.Premium);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr
                    __builder.AddMarkupContent(39, "\r\n                        ");

                    __builder.OpenElement(40, "tr");
                    __builder.AddMarkupContent(41, "<td>Program Fee</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(42, "td");
                        __builder.AddContent(43, option.ProgramFee);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr
                    __builder.AddMarkupContent(44, "\r\n                        ");

                    __builder.OpenElement(45, "tr");
                    __builder.AddMarkupContent(46, "<td>SL Taxes</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(47, "td");
                        __builder.AddContent(48, option.SlTaxes);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr
                    __builder.AddMarkupContent(49, "\r\n                        ");

                    __builder.OpenElement(50, "tr");
                    __builder.AddMarkupContent(51, "<td>Total Due</td>");
                    foreach (var option in carrierSummary.Options)
                    {
                        __builder.OpenElement(52, "td");
                        __builder.AddContent(53, option.TotalDue);
                        __builder.CloseElement(); // td
                    }

                    __builder.CloseElement(); // tr

                    // The radio row is added only in Select mode, after Total Due.
                    if (CarrierSummaryScenarioEnum == KatoCarrierSummaryScenarioEnum.Select)
                    {
                        __builder.OpenElement(54, "tr");
                        __builder.AddMarkupContent(55, "<td>Select</td>");
                        foreach (var option in carrierSummary.Options)
                        {
                            __builder.OpenElement(56, "td");
                            __builder.OpenElement(57, "div");
                            __builder.AddAttribute(58, "class", "form-check");

                            __builder.OpenElement(59, "input");
                            __builder.AddAttribute(60, "class", "form-check-input");
                            __builder.AddAttribute(61, "type", "radio");
                            // Every radio in every carrier table shares this name, so the browser
                            // treats them as one group and at most one option across all the
                            // tables can be checked.
                            __builder.AddAttribute(62, "name", "flexRadioDefault");
                            // The option's GUID becomes the radio value, which reaches
                            // RadioChanged as the ChangeEventArgs value when this radio is picked.
                            __builder.AddAttribute(63, "value", option.CarrierSubmissionOptionGuid);
                            // Creating the callback with this component as receiver makes Blazor
                            // re-render it after RadioChanged completes.
                            __builder.AddAttribute(64, "onchange",
                                EventCallback.Factory.Create<ChangeEventArgs>(this, RadioChanged));
                            __builder.CloseElement();

                            __builder.CloseElement(); // div form-check
                            __builder.CloseElement(); // td
                        }

                        __builder.CloseElement(); // tr
                    }
              
                }
                else
                {
                    // Fallback row spanning two columns, used only when Options is null.
                    __builder.AddMarkupContent(65, "<tr><td colspan=\"2\">No options available.</td></tr>");
                }

                __builder.CloseElement(); // tbody
                __builder.CloseElement(); // table

                // Contingencies show only in Review mode and only for a non-null list with at
                // least one entry; the ?. with == true turns a null list into false.
                if (CarrierSummaryScenarioEnum == KatoCarrierSummaryScenarioEnum.Review)
                {
                    if (carrierSummary.Contingencies?.Any() == true)
                    {
                        // Only the first contingency's ToggleId is read and it drives the whole
                        // panel. Stripping '#' turns an href target such as "#c1" into the element
                        // id "c1", so the toggle link and the collapse div refer to the same
                        // element.
                        var toggleId = carrierSummary.Contingencies.First().ToggleId;
                        var divCollapseId = toggleId.Replace("#", "");
                       
                        __builder.OpenElement(66, "div");
                        __builder.AddAttribute(67, "class", "row");
                        __builder.OpenElement(68, "div");
                        __builder.AddAttribute(69, "class", "col-12");

                        __builder.OpenElement(70, "a");
                        __builder.AddAttribute(71, "class", "rev-hyperlink-b");
                        // Bootstrap's collapse plugin reads the href as the selector of the panel
                        // to show or hide, so it must match the id given to the collapse div
                        // below.
                        __builder.AddAttribute(72, "data-bs-toggle", "collapse");
                        __builder.AddAttribute(73, "href", toggleId);
                        __builder.AddAttribute(74, "aria-expanded", "false");
                        __builder.AddMarkupContent(75, "\r\n                            Contingencies\r\n                        ");
                        __builder.CloseElement(); // a

                        __builder.AddMarkupContent(76, "\r\n                        ");


                        __builder.OpenElement(77, "div");
                        __builder.AddAttribute(78, "class", "collapse");
                        __builder.AddAttribute(79, "id", divCollapseId);

                        __builder.OpenElement(80, "div");
                        __builder.AddAttribute(81, "class", "card card-body contingency-max");

                        // Each contingency renders in one of three forms: plain text, a direct
                        // link, or a link that fetches its stored document on click.
                        foreach (var contingency in carrierSummary.Contingencies)
                        {
                            // Plain text is used when there is no link and the document is null or
                            // has zero-length stream data. With a null Doc, the first test
                            // compares null to 0, which is false, so the Doc == null test decides.
                            if (string.IsNullOrWhiteSpace(contingency.ContingencyLink) &&
                                (contingency?.Doc?.StreamData.Length == 0 || contingency.Doc == null))
                            {
                                __builder.OpenElement(82, "p");
                                __builder.AddContent(83, contingency.Contingency);
                                __builder.CloseElement(); // p
                                continue;
                            }

                            // A non-blank link takes precedence over a stored document even when
                            // both exist.
                            if (!string.IsNullOrWhiteSpace(contingency.ContingencyLink))
                            {
                                __builder.OpenElement(84, "p");

                                __builder.OpenElement(85, "a");
                                __builder.AddAttribute(86, "class", "rev-hyperlink-b");
                                __builder.AddAttribute(87, "href", contingency.ContingencyLink);
                                __builder.AddAttribute(88, "target", "_blank");
                                // The download attribute suggests the contingency text as the
                                // saved file name.
                                __builder.AddAttribute(89, "download", contingency.Contingency);

                                __builder.AddContent(90, contingency.Contingency);
                                __builder.CloseElement(); // a

                                __builder.CloseElement(); // p
                            }
                            else
                            {
                                __builder.OpenElement(91, "p");

                                __builder.OpenElement(92, "a");
                                __builder.AddAttribute(93, "class", "rev-hyperlink-b");
                                // The lambda captures this iteration's contingency; C# foreach
                                // gives each iteration its own variable, so each link downloads
                                // its own Doc.
                                __builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(
                                    this, async () => await DownloadFileFromFileStorage(contingency.Doc)));
                                __builder.AddContent(95, contingency.Contingency);
                                __builder.CloseElement(); // a

                                __builder.CloseElement();    // p
                            }
                        }

                        __builder.CloseElement(); // div card
                        __builder.CloseElement(); // div collapse
                        __builder.CloseElement(); // div
                        __builder.CloseElement(); // div
                    }
                }

                // The quote link needs FoundLegitDoc, a non-null QuotePdf path and a scenario
                // other than Select; if any one of these fails, the link is hidden.
                if (carrierSummary.FoundLegitDoc)
                {
                    if (carrierSummary.QuotePdf?.Path != null &&
                        CarrierSummaryScenarioEnum != KatoCarrierSummaryScenarioEnum.Select)
                    {
                        __builder.OpenElement(96, "div");
                        __builder.AddAttribute(97, "class", "row");

                        __builder.OpenElement(98, "div");
                        __builder.AddAttribute(99, "class", "col-12");

                        __builder.OpenElement(100, "a");
                        __builder.AddAttribute(101, "class", "rev-hyperlink-b");
                        // The lambda captures the current carrierSummary, so each carrier's link
                        // downloads that carrier's quote.
                        __builder.AddAttribute(102, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                            async () => await DownloadFile(carrierSummary.QuotePdf)));
                        __builder.AddMarkupContent(103,
                            "\r\n                            Download Quote <span class=\"fa fa-download\"></span>");
                        __builder.CloseElement(); // a

                        __builder.CloseElement(); // div
                        __builder.CloseElement(); // div
                    }
                }

                // Unlike the quote link, the coverage evaluation link does not depend on
                // FoundLegitDoc; it needs only a path and a scenario other than Select.
                if (carrierSummary.CoverageEvaluationPdf?.Path != null &&
                    CarrierSummaryScenarioEnum != KatoCarrierSummaryScenarioEnum.Select)
                {
                    __builder.OpenElement(104, "div");
                    __builder.AddAttribute(105, "class", "row");

                    __builder.OpenElement(106, "div");
                    __builder.AddAttribute(107, "class", "col-12");

                    __builder.OpenElement(108, "a");
                    __builder.AddAttribute(109, "class", "rev-hyperlink-b");
                    __builder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        async () => await DownloadFile(carrierSummary.CoverageEvaluationPdf)));
                    __builder.AddMarkupContent(111,
                        "\r\n                            Download Coverage Evaluation <span class=\"fa fa-download\"></span>");
                    __builder.CloseElement(); // a

                    __builder.CloseElement(); // div
                    __builder.CloseElement(); // div
                }

                // Closes the per-carrier column opened at the top of the loop, so the links and
                // panel above stay inside it under the table.
                __builder.CloseElement(); // div col-auto
            }
        }
    }
}
