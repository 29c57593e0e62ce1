/*
 * Loads the risk management model for the PolicyProspectGuid parameter through KatoManager during
 * initialization, and exposes its navigation model as NavModel.
 */
using ApiTools;
using FluentValidation;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Policy;
using TorbeLia.Managers;

namespace TorbeLia.Components
{
    public class RiskManagementComponentBase : ZenvotraComponentBase
    {        
        [Parameter]
        public Guid PolicyProspectGuid { get; set; }
        [Inject]
        private KatoManager? KatoManager { get; set; }
        public KatoNavBarModel NavModel { get; set; }
        public KatoRiskManagementModel KatoRiskManagement { get; set; }

        protected override async Task OnInitializedAsync()
        {
            KatoRiskManagement = await KatoManager.RiskManagement(PolicyProspectGuid);
            // A null result from RiskManagement makes this line throw, so the manager must return
            // a model.
            NavModel = KatoRiskManagement.NavModel;
            await base.OnInitializedAsync();
        }
    }
}
