/*
 * Column chart component base that holds the chart's data items and a flag for showing data
 * labels, which ToggleLabels flips on each call.
 */
using BlazorStrap;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared.Policy;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
    public class ColumnChartComponentBase : ZenvotraComponentBase
    {
        [Parameter]
        public DataItem[] GraphData { get; set; }


        public ColumnChartComponentBase()
        {
            // Four quarterly sample items fill GraphData until a GraphData parameter is supplied,
            // which replaces them after construction.
            GraphData = new DataItem[]
            {
                new DataItem(){ Name = "Q1", Amount = 234000 },
                new DataItem(){ Name = "Q2", Amount = 284000 },
                new DataItem(){ Name = "Q3", Amount = 274000 },
                new DataItem(){ Name = "Q4", Amount = 294000 },
            };


        }

        public bool ShowDataLabels { get; set; }


        public void ToggleLabels()
        {
            this.ShowDataLabels = !ShowDataLabels;
        }
    }
}
