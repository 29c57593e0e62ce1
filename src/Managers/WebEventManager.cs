/*
 * Lists web events and saves on-demand event requests through the remote API. It uses GET for the
 * list and POST with the view model as the body for a request, both carrying the current user's
 * JWT when available.
 */
using ZenvotraApi.Shared.Marketing;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class WebEventManager : ManagerBase
{
    public WebEventManager(
        HttpClient httpClient, 
        IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }
    public async Task<WebEventViewModelCollection> GetWebEventsAsync()
    {
        var queryString = new QueryStringBuilder("/WebEvent/GetWebEventsAsync");
        var api = new ZenvotraComponentApiBase(HttpClient);

        var responses = await api.GetAsync<WebEventViewModelCollection>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);

        return responses;
    }

    public async Task<bool> SaveRequest(WebEventOnDemandViewModel newEventRequestModel)
    {
        var queryString = new QueryStringBuilder("/WebEvent/SaveRequest");
        var api = new ZenvotraComponentApiBase(HttpClient);
    
        // The bool result is taken from the API's response body and passed through unchanged to
        // the caller.
        var result = await api.PostAsync<bool, WebEventOnDemandViewModel>(queryString.ToString(), newEventRequestModel, this.UserAuth?.CurrentUser?.JwtToken);

        return result;
    }
}
