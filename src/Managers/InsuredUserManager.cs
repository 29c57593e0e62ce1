/*
 * Fetches one insured user from the remote API by Guid. The Guid goes out as the insuredUserGuid
 * query parameter in a GET that carries the current user's JWT, sent through a new
 * ZenvotraComponentApiBase built on the injected HttpClient.
 */
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using System.Net.Http.Json;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.Survey;

namespace TorbeLia.Managers;

public class InsuredUserManager : ManagerBase
{
    public InsuredUserManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<InsuredUser?> GetInsuredUserByGuid(Guid insuredUserGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/InsuredUser/GetInsuredUserByGuid");
        queryStringBuilder.Add(nameof(insuredUserGuid), insuredUserGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // A null token is passed when no user is signed in.
        var result = await api.GetAsync<InsuredUser>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
