/*
 * Blazor component base that, on initialization, asks EmployeeManager for the experts of the cob
 * identified by CobGuid and exposes the returned list and name for rendering.
 */
using System.Threading.Tasks;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared;
using TorbeLia.Managers;

namespace TorbeLia.Components
{
    public class CobExpertsBase : TorbeLia.Shared.ZenvotraComponentBase 
    {
        [Parameter]
        public Guid CobGuid { get; set; }

        [Parameter]
        public string CobName { get; set; }

        public List<Employee> Experts { get; set; } = new ();

        [Inject]
        private EmployeeManager employeeManager { get; set; }

        protected override async Task OnInitializedAsync() {
            var cobExperts = await employeeManager.GetCobExperts(CobGuid);
            // The name from the lookup overwrites any CobName passed in as a parameter.
            this.CobName = cobExperts.CobName;
            this.Experts = cobExperts.Experts;
            await base.OnInitializedAsync();
        }
    }
}
