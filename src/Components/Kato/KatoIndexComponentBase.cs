/*
 * Loads a prospect's table of contents once, when the component starts. It copies the primary
 * rep's name, login and phone, along with the nav model, into bindable properties. For a signed-in
 * user it then records that rep on the user's agent record. GoToQuoteOptions sends the browser to
 * the quote options page for the same prospect.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components.Web;
using TorbeLia.Managers;
using ZenvotraApi.Shared.Policy;

namespace TorbeLia.Components.Kato
{
    public class KatoIndexComponentBase : ZenvotraComponentBase
    {
        [Parameter]
        public Guid PolicyProspectGuid { get; set; }

        [Inject]
        KatoManager KatoManager { get; set; }

        [Inject]
        AgentManager AgentManager { get; set; }

        public string PrimaryRep { get; set; }

        public string EmailAddress { get; set; }

        public string PhoneNumber { get; set; }

        public KatoNavBarModel NavModel { get; set; }


        protected override async Task OnInitializedAsync()
        {
            // PolicyProspectGuid must be set before initialization, because the contents are
            // fetched with it only once. PrimaryRep on the result must be non-null, because its
            // fields are read directly.
            var tableOfContentsModel = await KatoManager.GetTableOfContent(PolicyProspectGuid);
            PrimaryRep = tableOfContentsModel.PrimaryRep.EmployeeName;
            EmailAddress = tableOfContentsModel.PrimaryRep.Login;
            PhoneNumber = tableOfContentsModel.PrimaryRep.PhoneNumber;
            NavModel = tableOfContentsModel.NavModel;

            // Set the primary rep as the agent's best broker contact and save the most recent producer employee
            if (UserAuth?.CurrentUser != null)
            {
                // The agent is looked up by the current user's account guid and given the rep as
                // best broker contact. It is then saved through UpdateMostRecentProducerEmployee.
                var agent = await AgentManager.GetAgentForPathfinder(UserAuth.CurrentUser.AccountGuid);
                agent.BestBrokerContact = tableOfContentsModel.PrimaryRep;
                await AgentManager.UpdateMostRecentProducerEmployee(agent);
            }

            await base.OnInitializedAsync();
        }


        public void GoToQuoteOptions()
        {
            // The guid goes into the route in its default hyphenated string form.
            NavManager.NavigateTo($"/Kato/QuoteOptions/{PolicyProspectGuid}");
        }

    }
}
