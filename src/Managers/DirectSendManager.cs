/*
 * Sends one email through the remote API: SendEmail posts the DirectSend payload in the body with
 * the current user's JWT and returns the resulting DirectSendLog or null, using a new
 * ZenvotraComponentApiBase over the injected HttpClient.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Mail;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class DirectSendManager : ManagerBase
{
    public DirectSendManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        this.UserAuth = userAuth;
    }

    public async Task<DirectSendLog?> SendEmail(DirectSend directSend)
    {
        var uri = new QueryStringBuilder("/DirectSend/SendEmail");

        var api = new ZenvotraComponentApiBase(HttpClient);
        return await api.PostAsync<DirectSendLog?, DirectSend>(uri.ToString(), directSend, UserAuth?.CurrentUser?.JwtToken);
    }
}
