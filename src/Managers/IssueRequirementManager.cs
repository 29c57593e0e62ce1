/*
 * Fetches the issue requirements that belong to a requirement group from the remote API. The
 * group's Guid goes out as the requirementGroupGuid query parameter in a GET that carries the
 * current user's JWT.
 */
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers;

public class IssueRequirementManager : ManagerBase
{
    public IssueRequirementManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<IEnumerable<IssueRequirement>?> GetByRequirementGroupGuid(Guid requirementGroupGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/IssueRequirement/GetByRequirementGroupGuid");
        queryStringBuilder.Add(nameof(requirementGroupGuid), requirementGroupGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // Each call builds its own ZenvotraComponentApiBase over the HttpClient that the
        // constructor stores.
        var result = await api.GetAsync<IEnumerable<IssueRequirement>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
