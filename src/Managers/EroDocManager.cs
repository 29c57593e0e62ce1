/*
 * Fetches a BrandedEroRequestFormModel with one parameterless GET, building a new
 * ZenvotraComponentApiBase over the injected HttpClient and passing the current user's JWT, or
 * null when UserAuth or its CurrentUser is null.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Crm;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class EroDocManager : ManagerBase
{
    public EroDocManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<BrandedEroRequestFormModel?> GetDocsAsync()
    {
        QueryStringBuilder uri = new QueryStringBuilder("/EroDoc/GetDocsAsync");

        var api = new ZenvotraComponentApiBase(HttpClient);
        return await api.GetAsync<BrandedEroRequestFormModel?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
    }
}
