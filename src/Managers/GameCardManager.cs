/*
 * Reads and writes game cards through the remote API. Each method builds the route, adds any Guid
 * argument as a query parameter, wraps the injected HttpClient in a new ZenvotraComponentApiBase
 * and sends the request with the signed-in user's JWT. Reads use GET, adds use POST and updates
 * use PUT; the writes send the card as the body and return a bool reply.
 */
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared;
using System.Net.Http.Json;
using TorbeLia.Models;
using FlexLibrary;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class GameCardManager : ManagerBase
{
    /// <summary>
    /// This must run before any request method, because each one reads the HttpClient and UserAuth
    /// set here.
    /// </summary>
    public GameCardManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<GameCard?> GetGameCardByGuid(Guid gameCardGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCard/GetGameCardByGuid");
        // nameof makes the query key match the parameter name, here gameCardGuid, so renaming the
        // parameter changes the key the server receives.
        queryStringBuilder.Add(nameof(gameCardGuid), gameCardGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // If no user is signed in, the null-conditional chain passes a null token instead of
        // throwing.
        var result = await api.GetAsync<GameCard>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<GameCard>> GetGameCardsByGame(Guid gameGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCard/GetGameCardsByGame");
        queryStringBuilder.Add(nameof(gameGuid), gameGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<GameCard>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<GameCard>> GetGameCardsByPlayer(Guid bingoPlayerGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCard/GetGameCardsByPlayer");
        queryStringBuilder.Add(nameof(bingoPlayerGuid), bingoPlayerGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<GameCard>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<bool> AddGameCard(GameCard gameCard)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCard/AddGameCard");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // The card travels in the request body, so the route carries no query parameters.
        var result = await api.PostAsync<bool, GameCard>(queryString, gameCard, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<bool> UpdateGameCard(GameCard gameCard)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCard/UpdateGameCard");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.PutAsync<bool, GameCard>(queryString, gameCard, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
