/*
 * Sends Acord scans to the back-end API and returns the parsed Acord. Each call uses a new
 * ZenvotraComponentApiBase and attaches the current user's JWT when there is one.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class AcordManager : ManagerBase
{
    public AcordManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }

    public async Task<Acord> ScanAcordDoc(string filePath)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Acord/ScanAcordDoc");
        // No file content is read or sent here, only the path string as a query value.
        queryStringBuilder.Add(nameof(filePath), filePath);

        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        return await apiBase.GetAsync<Acord>($"{queryStringBuilder}", UserAuth?.CurrentUser?.JwtToken);
    }
    
    public async Task<Acord> ScanAcordDocFromBytes(Acord acordData)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Acord/ScanAcordDocFromBytes");

        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        // The same Acord type serves as request body and response, so data goes out and the scan
        // result comes back in one shape.
        return await apiBase.PostAsync<Acord, Acord>($"{queryStringBuilder}", acordData, UserAuth?.CurrentUser?.JwtToken);
    }
}
