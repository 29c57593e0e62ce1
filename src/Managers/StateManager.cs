/*
 * Retrieves every State record from the remote API in a single GET and returns the deserialized
 * list. The signed-in user's JWT is attached when there is one.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class StateManager : ManagerBase
{
    public StateManager(HttpClient httpClient,
        IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<List<State>> GetAllStates()
    {
        var queryString = new QueryStringBuilder("/State/GetAllStates");
    
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result =
            await api.GetAsync<List<State>>(queryString.ToString(), UserAuth?.CurrentUser?.JwtToken);
  
        return result;
    }
}
