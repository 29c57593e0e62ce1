/*
 * Wraps the account endpoints of the back-end API as typed async calls. Each method builds a
 * relative path with QueryStringBuilder and creates a new ZenvotraComponentApiBase over the
 * injected HttpClient. It then sends the request with the current user's JWT, or with no
 * Authorization header when there is no user. Nothing is caught here, so exceptions from
 * ZenvotraComponentApiBase reach the caller.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class AccountManager : ManagerBase
{
    public AccountManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }

    public async Task<Account> GetAccount(Guid accountGuid)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Account/GetAccount");
        // nameof passes the parameter's own name, so renaming the parameter changes the key handed
        // to QueryStringBuilder.
        queryStringBuilder.Add(nameof(accountGuid), accountGuid);
        
        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        return await apiBase.GetAsync<Account>($"{queryStringBuilder}", UserAuth?.CurrentUser?.JwtToken);
    }
   
    public async Task<bool> CreateAccount(Guid agentGuid)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Account/CreateAccount");
        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        // The path carries no values, so the agent GUID travels only as the JSON body.
        return await apiBase.PostAsync<bool, Guid>($"{queryStringBuilder}", agentGuid, UserAuth?.CurrentUser?.JwtToken);
    }
    public async Task<bool> DisableOrEnableAccount(Guid agentGuid, bool status)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Account/DisableOrEnableAccount");
        queryStringBuilder.Add(nameof(agentGuid), agentGuid);
        queryStringBuilder.Add(nameof(status), status);
        
        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        // The agent GUID is sent twice: as a query value next to status, and again as the JSON
        // body.
        return await apiBase.PostAsync<bool, Guid>($"{queryStringBuilder}", agentGuid, UserAuth?.CurrentUser?.JwtToken);
    }
    public async Task<bool> HasUserSignedInBefore(Guid accountGuid, string sourceWebsite)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Account/HasUserSignedInBefore");
        queryStringBuilder.Add(nameof(accountGuid), accountGuid);
        queryStringBuilder.Add(nameof(sourceWebsite), sourceWebsite);
        
        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        // A 401 returns whatever the body parses to, which is false when it does not parse. Other
        // non-success codes throw instead of yielding false.
        return await apiBase.GetAsync<bool>($"{queryStringBuilder}", UserAuth?.CurrentUser?.JwtToken);
    }
    public async Task<bool> CreateAccountLoginAudit(AccountLoginAudit loginAudit)
    {
        QueryStringBuilder queryStringBuilder = new QueryStringBuilder("/Account/CreateAccountLoginAudit");
        ZenvotraComponentApiBase apiBase = new ZenvotraComponentApiBase(HttpClient);
        return await apiBase.PostAsync<bool, AccountLoginAudit>($"{queryStringBuilder}", loginAudit, UserAuth?.CurrentUser?.JwtToken);
    }
}
