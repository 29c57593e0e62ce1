/*
 * Blazor component base for a Kato coverage considerations page: on initialization it fetches the
 * model for PolicyProspectGuid from KatoManager and copies out its navigation model, and
 * NavigateToNextPage routes to another Kato page for the same prospect.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Managers;
using TorbeLia.Shared;

namespace TorbeLia.Components 
{
    public class CoverageConsiderationsComponentBase : ZenvotraComponentBase
    {
        [Parameter]
        public Guid PolicyProspectGuid { get; set; }

        [Inject]
        private KatoManager KatoManager { get; set; } 
        
        public KatoNavBarModel NavModel { get; set; }

        public KatoCoverageConsiderationsModel KatoCoverageConsiderations { get; set;}

        protected override async Task OnInitializedAsync()
        {
            this.KatoCoverageConsiderations = await KatoManager.CoverageConsiderations(PolicyProspectGuid);

            this.NavModel = this.KatoCoverageConsiderations.NavModel;

            await base.OnInitializedAsync();
        }

        public void NavigateToNextPage(string page)
        {
            // For example, a page value of "Details" gives the route
            // Kato/Details/{PolicyProspectGuid}, without a full reload or replacing the history
            // entry.
            this.NavManager.NavigateTo($"Kato/{page}/{PolicyProspectGuid}", forceLoad: false, replace: false);
        }
    }
}
