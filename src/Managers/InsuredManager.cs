/*
 * Queries insured records from the remote API by matching details, by agent, by agent plus a
 * search term, or by Guid. Each method adds its arguments as query parameters keyed by parameter
 * name. It then sends a GET through a new ZenvotraComponentApiBase over the shared HttpClient,
 * with the current user's JWT attached, and returns the decoded reply.
 */
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using System.Net.Http.Json;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers;

public class InsuredManager : ManagerBase
{
    public InsuredManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<List<Insured>?> GetMatchingInsureds(string name, string address, string zipCode)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Insured/GetMatchingInsureds");
        // The three strings are added under their parameter names name, address and zipCode, so
        // the search criteria travel in the query and not in a body.
        queryStringBuilder.Add(nameof(name), name);
        queryStringBuilder.Add(nameof(address), address);
        queryStringBuilder.Add(nameof(zipCode), zipCode);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<List<Insured>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    /// <summary>
    /// Returns PathfinderAccountInsured entries rather than Insured, keyed only by the agent's
    /// Guid.
    /// </summary>
    public async Task<List<PathfinderAccountInsured>?> GetInsuredInfoForPathFinderAccounts(Guid agentGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Insured/GetInsuredInfoForPathFinderAccounts");
        queryStringBuilder.Add(nameof(agentGuid), agentGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<List<PathfinderAccountInsured>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<Insured?> GetInsured(Guid insuredGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Insured/GetInsured");
        queryStringBuilder.Add(nameof(insuredGuid), insuredGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<Insured>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<List<PathfinderAccountInsured>?> GetByAgentAndSearchTerm(Guid agentGuid, string searchTerm)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Insured/GetByAgentAndSearchTerm");
        queryStringBuilder.Add(nameof(agentGuid), agentGuid);
        // The search term is added after agentGuid, and like every other value here it reaches the
        // server as a query parameter.
        queryStringBuilder.Add(nameof(searchTerm), searchTerm);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<List<PathfinderAccountInsured>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
