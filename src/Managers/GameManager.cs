/*
 * Wraps the game endpoints of the remote API. Lookups run by game Guid, by invite link, by numeric
 * state or type id, or with no filter, and GetHomePageModel fetches a combined page model for an
 * optional invite link. Writes send the whole Game as a POST to add it or a PUT to update it, and
 * pass back a bool. Each method creates a new ZenvotraComponentApiBase over the shared HttpClient
 * and forwards the signed-in user's JWT, or null when there is none.
 */
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared;
using System.Net.Http.Json;
using TorbeLia.Models;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class GameManager : ManagerBase
{
    /// <summary>
    /// Stores the client and auth service that every request below depends on.
    /// </summary>
    public GameManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<Game?> GetGameByGuid(Guid gameGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/GetGameByGuid");
        queryStringBuilder.Add(nameof(gameGuid), gameGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<Game>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    /// <summary>
    /// Reads the reply as a collection of games for the given invite link, not a single game.
    /// </summary>
    public async Task<IEnumerable<Game>?> GetGameByInviteLink(Guid inviteLinkGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/GetGameByInviteLink");
        queryStringBuilder.Add(nameof(inviteLinkGuid), inviteLinkGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<Game>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<Game>?> GetAllGames()
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/GetAllGames");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<Game>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<Game>?> GetByGameState(int gameStateId)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/GetByGameState");
        // The state id goes out as a plain integer under the key gameStateId, which nameof takes
        // from the parameter name.
        queryStringBuilder.Add(nameof(gameStateId), gameStateId);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<Game>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<Game>?> GetByGameType(int gameTypeId)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/GetByGameType");
        // This follows the same pattern as GetByGameState, with the key gameTypeId.
        queryStringBuilder.Add(nameof(gameTypeId), gameTypeId);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<Game>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<BingoHomePageModel?> GetHomePageModel(Guid? inviteLinkGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/GetHomePageModel");
        // inviteLinkGuid is nullable and is handed to the builder as it is, so callers may ask for
        // the page model without an invite link.
        queryStringBuilder.Add(nameof(inviteLinkGuid), inviteLinkGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<BingoHomePageModel>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<bool> AddGame(Game game)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/AddGame");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // POST with the game as the body; the route carries no query parameters.
        var result = await api.PostAsync<bool, Game>(queryString, game, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<bool> UpdateGame(Game game)
    {
        var queryStringBuilder = new QueryStringBuilder($"/Game/UpdateGame");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // PUT sends the full game object, and the bool reply is returned unchanged.
        var result = await api.PutAsync<bool, Game>(queryString, game, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
