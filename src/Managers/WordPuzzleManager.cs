/*
 * Fetches the word puzzle for a given date from the remote API with a GET, authorized by the
 * current user's JWT if there is one.
 */
using ZenvotraApi.Shared.Lookups;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class WordPuzzleManager : ManagerBase
{
    public WordPuzzleManager(
        HttpClient httpClient, 
        IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }
    
    public async Task<WordPuzzle> GetWordPuzzleAsync(DateTime today)
    {
        var queryString = new QueryStringBuilder("/WordPuzzle/GetWordPuzzleAsync");
        // The whole DateTime, time part included, is handed to the query builder, and
        // QueryStringBuilder decides how it is formatted.
        queryString.Add("today", today);
        
        //Call api
        var api = new ZenvotraComponentApiBase(HttpClient);
        var responses = await api.GetAsync<WordPuzzle>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);

        return responses;
    }
}
