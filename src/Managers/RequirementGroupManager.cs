/*
 * Fetches the full list of requirement groups from the remote API with a parameterless GET,
 * sending the current user's JWT when one is available.
 */
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class RequirementGroupManager : ManagerBase
{
    public RequirementGroupManager(
        HttpClient httpClient, 
        IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }

    public async Task<IEnumerable<RequirementGroup>> GetAllRequirementGroups()
    {
        // No parameters are added, so the builder yields just the endpoint path.
        var queryString = new QueryStringBuilder("/RequirementGroup/GetAllRequirementGroups");
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var responses = await api.GetAsync<IEnumerable<RequirementGroup>>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        return responses;
    }
}
