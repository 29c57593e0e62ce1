/*
 * Looks up the site URL record for a site project id through a GET to the remote API, authorized
 * with the current user's JWT if present.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class SiteUrlManager : ManagerBase
{
    public SiteUrlManager(HttpClient httpClient,
        IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<SiteUrl> GetSiteUrlBySiteProjectId(int siteProjectId)
    {
        var queryString = new QueryStringBuilder("/SiteUrl/GetSiteUrlBySiteProjectId");
        // The id is sent as the siteProjectId query parameter, and the result is returned
        // unchanged.
        queryString.Add("siteProjectId", siteProjectId);

        var api = new ZenvotraComponentApiBase(HttpClient);
        var siteUrl =
            await api.GetAsync<SiteUrl>(queryString.ToString(), UserAuth?.CurrentUser?.JwtToken);
        return siteUrl;
    }
}
