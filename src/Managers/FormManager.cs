/*
 * Fetches form lists from the remote API. Each method builds a fixed route with
 * QueryStringBuilder, wraps the injected HttpClient in a new ZenvotraComponentApiBase and sends a
 * GET carrying the current user's JWT.
 */
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared.Coverage;
using System.Net.Http.Json;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers;

public class FormManager : ManagerBase
{
    /// <summary>
    /// Stores the shared client and auth service on the ManagerBase properties that both request
    /// methods below read.
    /// </summary>
    public FormManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<IEnumerable<Form>?> GetAllForms()
    {
        var queryStringBuilder = new QueryStringBuilder($"/Form/GetAllForms");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<List<Form>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<Form>?> GetAllFormsForOcrInCplProgram()
    {
        var queryStringBuilder = new QueryStringBuilder($"/Form/GetAllFormsForOcrInCplProgram");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<List<Form>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
