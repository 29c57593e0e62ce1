/*
 * Draws a Radzen column chart from the inherited GraphData. Each DataItem's Name becomes a
 * category and its Amount becomes the column height. The tooltip shows only the item's name, the
 * legend is hidden, and the value axis shows currency with grid lines.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenvotraApi.Shared.Policy;

namespace TorbeLia.Components
{
    public class ColumnChartComponent : ColumnChartComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Radzen.Blazor.RadzenChart>(0);
            // Everything inside the chart goes in this ChildContent fragment. The integer
            // arguments are sequence numbers that Blazor's diff uses to match frames between
            // renders, so each one must stay constant for its position.
            builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
                builder2.OpenComponent<Radzen.Blazor.RadzenColumnSeries<DataItem>>(2);
                builder2.AddComponentParameter(3, "Data", GraphData);
                // These property names are given as strings, so they must match DataItem's
                // members; a renamed Amount would not be caught at compile time.
                builder2.AddComponentParameter(4, "CategoryProperty", "Name");
                builder2.AddComponentParameter(5, "ValueProperty", "Amount");
                // The tooltip shows only the item's Name in bold, not its Amount.
                builder2.AddComponentParameter(6, "TooltipTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment<DataItem>)((data) => (__builder4) => {
                    __builder4.OpenElement(7, "div");
                    __builder4.OpenElement(8, "strong");
                    __builder4.AddContent(9, data.Name);
                    __builder4.CloseElement();
                    __builder4.CloseElement();
                }));
                builder2.CloseComponent();
                builder2.AddMarkupContent(10, "\r\n    ");
                builder2.OpenComponent<Radzen.Blazor.RadzenLegend>(11);
                builder2.AddComponentParameter(12, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                builder2.CloseComponent();
                builder2.AddMarkupContent(13, "\r\n    ");
                builder2.OpenComponent<Radzen.Blazor.RadzenValueAxis>(14);
                // The "C" format uses the current culture, so 1234.5 renders as "$1,234.50" under
                // en-US.
                builder2.AddComponentParameter(15, "FormatString", "{0:C}");
                builder2.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder3) => {
                    builder3.OpenComponent<Radzen.Blazor.RadzenGridLines>(17);
                    builder3.AddComponentParameter(18, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
