/*
 * Reads and writes game card tiles through the remote API, with one request per method. Lookups
 * send a Guid query parameter over GET. Adding a tile uses POST and updating one uses PUT, and
 * both writes return the server's bool reply. Each call builds its own ZenvotraComponentApiBase
 * around the shared HttpClient and attaches the current user's JWT when there is one.
 */
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared;
using System.Net.Http.Json;
using TorbeLia.Models;
using FlexLibrary;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class GameCardTileManager : ManagerBase
{
    public GameCardTileManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<GameCardTile?> GetGameCardTileByGuid(Guid gameCardTileGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCardTile/GetGameCardTileByGuid");
        // The key comes from nameof, so it reads gameCardTileGuid and must stay in step with what
        // the server route expects.
        queryStringBuilder.Add(nameof(gameCardTileGuid), gameCardTileGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<GameCardTile>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<IEnumerable<GameCardTile>> GetGameCardTilesByGameCard(Guid gameCardGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCardTile/GetGameCardTilesByGameCard");
        // Tiles are filtered by their parent card, and the card's Guid is the only parameter sent.
        queryStringBuilder.Add(nameof(gameCardGuid), gameCardGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<IEnumerable<GameCardTile>>(queryString, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<bool> AddGameCardTile(GameCardTile gameCardTile)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCardTile/AddGameCardTile");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.PostAsync<bool, GameCardTile>(queryString, gameCardTile, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
    
    public async Task<bool> UpdateGameCardTile(GameCardTile gameCardTile)
    {
        var queryStringBuilder = new QueryStringBuilder($"/GameCardTile/UpdateGameCardTile");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // This uses PUT, where AddGameCardTile uses POST. The whole tile is the body, and the bool
        // reply is passed straight back.
        var result = await api.PutAsync<bool, GameCardTile>(queryString, gameCardTile, UserAuth?.CurrentUser?.JwtToken);
        
        return result;
    }
}
