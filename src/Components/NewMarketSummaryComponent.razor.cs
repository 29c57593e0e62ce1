/*
 * Builds the market summary page reached at /MarketSummary/{guid}. While pricing options are
 * shown, it renders a loading note, or per-carrier limit and deductible pickers with a filtered
 * premium table and a cart of chosen options, or a referral message when no usable rating came
 * back. After that row, it offers an insured picker when more than one insured matches. The markup
 * only reads state held in MarketSummaryComponentBase, such as RatingResults, ByCarrier,
 * SelectedLimit, SelectedDeductible, ShoppingCart and MatchingInsureds. Every user action is
 * routed to the base handlers through EventCallbacks bound to this component, so each action is
 * followed by a re-render.
 */
using System;
using System.Linq;
using BlazorStrap;
using BlazorStrap.V5;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Flex;

namespace TorbeLia.Components
{
    /// <summary>
    /// The route constraint only matches a segment that parses as a Guid, which binds to
    /// FlexResponseGuid.
    /// </summary>
    [Route("/MarketSummary/{FlexResponseGuid:guid}")]
    public class NewMarketSummaryComponent : MarketSummaryComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            // When this is false, the pricing row holds only the inbox message.
            if (ShowPricingOptions)
            {
                if (IsLoading)
                {
                    builder.AddMarkupContent(4, "<div class=\"col-12\"><p><em>Loading please wait</em></p></div>");
                }
                else if (RatingResults.Options != null && RatingResults.Options.Any() && RatingResults.BasePremium != 0m)
                {
                    // Each group holds one carrier's options, keyed by carrier name, and gets its
                    // own heading, pickers, table and Add Option button.
                    foreach (IGrouping<string, FlexOption> carrier in ByCarrier)
                    {
                        BuildCarrierOptions(builder, carrier);
                    }

                    BuildShoppingCart(builder);
                }
                else
                {
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "col-12");
                    builder.OpenElement(7, "p");
                    builder.OpenElement(8, "em");
                    builder.AddContent(9, "Referral: ");
                    // Diagnostics is written as encoded text after the "Referral: " prefix.
                    builder.AddContent(10, RatingResults.Diagnostics);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddMarkupContent(11, "<p>Quotes have been delivered to your inbox. You will be redirected to the coverage proposal momentarily.</p>");
            }

            // Closes the pricing row before the insured column opens.
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-12");

            // The insured picker appears only with two or more matches; with one match or none,
            // the column is left empty.
            if (MatchingInsureds.Count > 1)
            {
                builder.AddMarkupContent(14, "<p>Multiple insureds were found, please choose from the following</p>");
                builder.OpenComponent<BSInput<Guid>>(15);
                builder.AddComponentParameter(16, "InputType", InputType.Select);
                builder.AddComponentParameter(17, "Value", LinkedInsuredGuid);
                // Choosing an insured sends the Guid taken from that option's value to
                // LinkedInsuredHandler.
                builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<Guid>(this, LinkedInsuredHandler));
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
                {
                    foreach (Insured insured in MatchingInsureds)
                    {
                        content.OpenElement(20, "option");
                        content.AddAttribute(21, "value", insured.InsuredGuid);
                        content.AddContent(22, insured.Name);
                        content.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();

            // Closes the outer container opened at the top of the render.
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one carrier's block: a heading, limit and deductible selects, a table of that
        /// carrier's options filtered by the current selections, and an Add Option button. The
        /// change handlers capture carrier.Key, so each carrier's selects update only that
        /// carrier's entries in SelectedLimit and SelectedDeductible.
        /// </summary>
        private void BuildCarrierOptions(RenderTreeBuilder builder, IGrouping<string, FlexOption> carrier)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-12 mt-2");
            builder.OpenElement(32, "h3");
            builder.AddContent(33, carrier.Key);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-md-6");
            builder.AddMarkupContent(36, "<label for=\"limitsDropdown\">Limits:</label>");
            builder.OpenElement(37, "select");
            builder.AddAttribute(38, "id", "limitsDropdown");
            builder.AddAttribute(39, "class", "form-select");
            builder.AddAttribute(40, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateSelectedLimit(e.Value.ToString(), carrier.Key)));
            // Adds one option for each distinct limit label among this carrier's options. Unlike
            // the deductible list there is no "All" entry, so the table always shows a single
            // limit.
            foreach (string limit in carrier.Select(o => o.LimitLabel).Distinct())
            {
                builder.OpenElement(41, "option");
                builder.AddAttribute(42, "value", limit);
                builder.AddContent(43, limit);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "col-md-6");
            builder.AddMarkupContent(46, "<label for=\"deductiblesDropdown\">Deductibles:</label>");
            builder.OpenElement(47, "select");
            builder.AddAttribute(48, "id", "deductiblesDropdown");
            builder.AddAttribute(49, "class", "form-select");
            builder.AddAttribute(50, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateSelectedDeductible(e.Value.ToString(), carrier.Key)));
            builder.OpenElement(51, "option");
            // "All" is listed first, and choosing it turns off deductible filtering in the table
            // below.
            builder.AddAttribute(52, "value", "All");
            builder.AddContent(53, "All");
            builder.CloseElement();
            foreach (string deductible in carrier.Select(o => o.DeductibleLabel).Distinct())
            {
                builder.OpenElement(54, "option");
                builder.AddAttribute(55, "value", deductible);
                builder.AddContent(56, deductible);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "col-12 mt-4");
            builder.OpenElement(59, "table");
            builder.AddAttribute(60, "class", "table table-bordered");
            builder.AddMarkupContent(61, "<thead class=\"table-dark\"><tr><th>Limits</th><th>Deductible</th><th class=\"text-end\">Premium</th><th class=\"text-end\">Fees</th><th class=\"text-end\">Taxes</th><th class=\"text-end\">Total Cost</th></tr></thead>");
            builder.OpenElement(62, "tbody");
            // Rows are kept only for the carrier's selected limit. Both selections are looked up
            // by carrier name for every carrier rendered.
            foreach (FlexOption option in carrier.Where(r => r.LimitLabel == SelectedLimit[carrier.Key]))
            {
                string selectedDeductible = SelectedDeductible[carrier.Key];
                // A row is skipped when its deductible differs from the selection, unless the
                // selection is "All". With "1,000" selected, only rows labelled "1,000" remain;
                // with "All", every deductible under the chosen limit is shown.
                if (option.DeductibleLabel != selectedDeductible && selectedDeductible != "All")
                {
                    continue;
                }

                builder.OpenElement(63, "tr");
                builder.OpenElement(64, "td");
                builder.AddContent(65, option.LimitLabel);
                builder.CloseElement();
                builder.OpenElement(66, "td");
                builder.AddContent(67, option.DeductibleLabel);
                builder.CloseElement();
                // "c" uses the current culture's default number of currency decimals, while the
                // other amounts force two with "c2". In an en-US culture, 1234.5 becomes
                // "$1,234.50" either way.
                AddAmountCell(builder, 68, option.OptionPremium.ToString("c"));
                AddAmountCell(builder, 72, option.FeeTotal.ToString("c2"));
                AddAmountCell(builder, 76, option.TaxTotal.ToString("c2"));
                AddAmountCell(builder, 80, option.InvoiceTotal.ToString("c2"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(84, "button");
            builder.AddAttribute(85, "class", "btn btn-primary");
            // AddToCart receives only the carrier name, not a specific table row.
            builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddToCart(carrier.Key)));
            builder.AddContent(87, "Add Option");
            builder.CloseElement();
            builder.AddMarkupContent(88, "<p>\r\n                            We suggest you start with the above option, but there are many other combinations you can consider. Select a higher limit or deductible, and see how that impacts the Total Cost. Click Add Option to create a list of optiosn that you would like to review in detail. Then click Geneate Quotes.\r\n                        </p>");
            builder.CloseElement();
        }

        /// <summary>
        /// Uses three consecutive sequence numbers starting at sequence, which is why callers step
        /// by four (68, 72, 76, 80). The cell at 68 takes 68, 69 and 70, leaving 71 unused before
        /// the next cell starts.
        /// </summary>
        private static void AddAmountCell(RenderTreeBuilder builder, int sequence, string amount)
        {
            builder.OpenElement(sequence, "td");
            builder.AddAttribute(sequence + 1, "class", "text-end");
            builder.AddContent(sequence + 2, amount);
            builder.CloseElement();
        }

        /// <summary>
        /// Lists each cart entry as carrier, limit, deductible and premium with a Remove button,
        /// then adds Generate Quotes when the cart holds anything.
        /// </summary>
        private void BuildShoppingCart(RenderTreeBuilder builder)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "col-12 mt-4");
            builder.AddMarkupContent(102, "<h4>Options</h4>");
            builder.OpenElement(103, "ul");
            builder.AddAttribute(104, "class", "list-group");
            foreach (FlexOption shopOption in ShoppingCart)
            {
                builder.OpenElement(105, "li");
                builder.AddAttribute(106, "class", "list-group-item");
                builder.AddContent(107, shopOption.CarrierName);
                builder.AddContent(108, " - ");
                builder.AddContent(109, shopOption.LimitLabel);
                builder.AddContent(110, " - ");
                builder.AddContent(111, shopOption.DeductibleLabel);
                builder.AddContent(112, " - ");
                builder.AddContent(113, shopOption.OptionPremium.ToString("c"));
                builder.AddContent(114, " ");
                builder.OpenElement(115, "button");
                builder.AddAttribute(116, "class", "btn btn-link text-danger");
                // Each foreach iteration has its own shopOption variable, so each Remove button
                // passes its own entry to RemoveOption.
                builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveOption(shopOption)));
                builder.AddContent(118, "Remove");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Generate Quotes appears only once the cart has at least one option, and its click
            // goes to ConfirmSelection.
            if (ShoppingCart != null && ShoppingCart.Any())
            {
                builder.OpenElement(119, "button");
                builder.AddAttribute(120, "class", "btn btn-success mt-2");
                builder.AddAttribute(121, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmSelection));
                builder.AddContent(122, "Generate Quotes");
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }


}
