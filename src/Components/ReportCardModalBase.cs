/*
 * Modal that lists report card details. ShowModal stores the given collection, clears earlier
 * details, fetches one details entry per report card through ReportCardManager, and only then
 * opens the BSModal. GetDefaults supplies empty values so the markup can render before the first
 * ShowModal call.
 */
using BlazorStrap.V5;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Managers;

namespace TorbeLia.Components
{
    public class ReportCardModalBase : DataTypeComponent
    {
        [Inject]
        public ReportCardManager ReportCardManager { get; set; }
        public BSModal ReportCardModal { get; set; }
        public ReportCardViewModelCollection ReportCard;
        public List<ReportCardDetailsViewModel> ReportCardDetailsList;

        protected override async Task OnInitializedAsync()
        {
            GetDefaults();
            await base.OnInitializedAsync();
        }

        private void GetDefaults()
        {
            ReportCard = new ReportCardViewModelCollection();
            ReportCardDetailsList = new List<ReportCardDetailsViewModel>();
        }

        public async Task ShowModal(ReportCardViewModelCollection reportCard)
        {
            ReportCard = reportCard;
            // The list is cleared first so details from a previous opening do not linger.
            ReportCardDetailsList.Clear();
            await PopulateDetails();
            // Details are loaded before the modal opens, so it appears already filled.
            await ReportCardModal.ShowAsync();
        }

        public async Task HandleOnHide()
        {

        }

        private async Task PopulateDetails()
        {
            //fetch reportcarddetails for each report card model 
            if(ReportCard !=null && ReportCard.ProcessInstanceGuid != Guid.Empty)
            {
                foreach (var rc in ReportCard.ReportCards)
                {
                    // Each call is awaited in turn, so the list follows the order of ReportCards;
                    // null results are dropped.
                    var reportCardDetails = await ReportCardManager.BuildReportCardDetails(ReportCard.ProcessInstanceGuid, rc.ProfilePassed, rc.ProfileId);
                    if(reportCardDetails != null)
                    {
                        ReportCardDetailsList.Add(reportCardDetails);
                    }
                }
            }
        }
    }
}
