/*
 * Calls three Company endpoints of the remote API. Each method builds a relative route with
 * QueryStringBuilder, creates a new ZenvotraComponentApiBase over the injected HttpClient, and
 * sends the current user's JWT. The token is read at call time, so a sign-in that happens after
 * construction is picked up by later calls.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class CompanyManager : ManagerBase
{
    /// <summary>
    /// Sets the members inherited from ManagerBase; every method below reads both HttpClient and
    /// UserAuth, so both must be set here.
    /// </summary>
    public CompanyManager(System.Net.Http.HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<Company?> GetCompanyWithLicensesAsync(Guid companyGuid)
    {
        var uri = new QueryStringBuilder("/Company/GetCompanyWithLicensesAsync")
            .Add("companyGuid", companyGuid);

        var api = new ZenvotraComponentApiBase(HttpClient);

        // If UserAuth or its CurrentUser is null, the null-conditional chain passes a null token
        // instead of throwing.
        return await api.GetAsync<Company>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
    }

    public async Task<int> GetNextAgencyNewtonCodeSuffix(string prefix)
    {
        var uri = new QueryStringBuilder("/Company/GetNextAgencyNewtonCodeSuffix")
            .Add("prefix", prefix);

        var api = new ZenvotraComponentApiBase(HttpClient);

        return await api.GetAsync<int>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
    }

    public async Task<bool> SaveCompany(Company company)
    {
        var uri = new QueryStringBuilder("/Company/SaveCompany");

        var api = new ZenvotraComponentApiBase(HttpClient);

        return await api.PostAsync<bool, Company>(uri.ToString(), company, UserAuth?.CurrentUser?.JwtToken);
    }
}
