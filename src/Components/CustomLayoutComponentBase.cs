/*
 * Layout base that, on initialization, looks up the Pathfinder agent for the signed-in user's
 * account and gives derived layouts injected authentication, navigation and HTTP services plus a
 * cascaded error component.
 */
using System;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;
using TorbeLia.Managers;
using TorbeLia.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components;

#pragma warning disable BL0007 // Component parameters should be auto properties
public class CustomLayoutComponentBase : LayoutComponentBase
#pragma warning restore BL0007 // Component parameters should be auto properties
{
    [Inject]
    private AgentManager AgentManager { get; set; }
    
    public Agent PathFinderAgent { get; set; }
    
    [Inject]
    protected IAuthenticationService UserAuth { get; set; }

    [CascadingParameter(Name = "ErrorComponent")]
    protected IErrorComponent ErrorComponent { get; set; }

    [Inject]
    protected NavigationManager NavManager { get; set; }

    [Inject]
    protected System.Net.Http.HttpClient HttpClient { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Falls back to Guid.Empty when there is no authentication service or current user, which
        // skips the lookup below.
        var userAccountId = this.UserAuth?.CurrentUser?.AccountGuid ?? Guid.Empty;

        if (this.AgentManager != null && userAccountId != Guid.Empty)
        { 
            // Any exception from the lookup leaves PathFinderAgent null instead of failing the
            // layout's initialization.
            try { this.PathFinderAgent = await this.AgentManager.GetAgentForPathfinder(userAccountId); }
            catch(Exception) { this.PathFinderAgent = null; }
        }
    }
}
