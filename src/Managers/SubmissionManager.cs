/*
 * Asks the remote API to create an offline carrier submission for a flex response and returns the
 * resulting CarrierSubmission.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class SubmissionManager : ManagerBase
{
    public SubmissionManager(HttpClient httpClient,
        IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<CarrierSubmission> CreateOfflineSubmission(Guid flexResponseGuid)
    {
        // Creation is requested with a GET rather than a POST, and the response guid is carried
        // only in the query string.
        var queryString = new QueryStringBuilder("/CarrierSubmission/CreateOfflineSubmission");

        queryString.Add("flexResponseGuid", flexResponseGuid);
    
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result =
            await api.GetAsync<CarrierSubmission>(queryString.ToString(), UserAuth?.CurrentUser?.JwtToken);

        return result;
    }
}
