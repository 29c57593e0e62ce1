/*
 * Builds a fixed list of nine labelled entries, each keyed by a new Guid, when the component
 * initializes, then picks a CSS row class from the entry count. OnInitializedAsync runs this
 * before the base initialization, so DataMock and CssRowClass are both set by the time the base
 * runs.
 */
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ZenvotraTools;
using TorbeLia.Enums;
using TorbeLia.Managers;
using TorbeLia.Services;
using TorbeLia.Shared;


namespace TorbeLia.Components
{
    public partial class GroupedNumericComponentBase : ZenvotraComponentBase
    {
        /// <summary>
        /// Stays null until initialization fills it.
        /// </summary>
        public List<(Guid, string)>? DataMock { get; set; } = null;

        public string CssRowClass { get; set; } = null!;

        [Parameter] public string QuestionText { get; set; } = null!;
        protected override async Task OnInitializedAsync()
        {
            GetDefaults();
            await base.OnInitializedAsync();
        }

        #region Init

        private void GetDefaults()
        {
            ManuallySetSomeData();
        }

        private void ManuallySetSomeData()
        {
            // Guid.NewGuid runs on every initialization, so two instances of this component never
            // share keys for the same label.
            DataMock = new List<(Guid,string)> 
                {
                    (Guid.NewGuid(), "Commercial/Retail: "),
                    (Guid.NewGuid(), "Government: "),
                    (Guid.NewGuid(), "Hospitals: "),
                    (Guid.NewGuid(), "Industrial: "),
                    (Guid.NewGuid(), "Manufacturing: "),
                    (Guid.NewGuid(),  "Schools: "),
                    (Guid.NewGuid(), "Single-Family Residential: "),
                    (Guid.NewGuid(), "Multi-Family Residential: "),
                    (Guid.NewGuid(), "Other: ")
                };

            // The count picks the column layout: 3 gives three columns, 2 or 4 give two, and
            // anything else gives one. With the nine entries above, the count is 9, so the default
            // case applies and the class is "row row-cols-1".
            switch(DataMock.Count)
            {
                case 3:
                    CssRowClass = "row row-cols-3";
                    break;
                case 2 or 4:
                    CssRowClass = "row row-cols-2";
                    break;
                default:
                    CssRowClass = "row row-cols-1";
                break;
            }
        }

        #endregion


    }
}
