/*
 * Wraps the bingo-player endpoints: one lookup by GUID, three list queries (all, by game and by
 * name search), an add and an update. Each method builds a url from a fixed path, adds any query
 * value, and awaits a new ZenvotraComponentApiBase bound to the constructor's HttpClient, passing
 * the current JWT from UserAuth. Reads use GET, adding uses POST and updating uses PUT, and both
 * write calls return a bool.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class BingoPlayerManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public BingoPlayerManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region


        public async Task<BingoPlayer?> GetBingoPlayer(Guid bingoPlayerGuid)
        {
            // The server path ends in GetBingoPlayerByGuid, even though the method is named
            // GetBingoPlayer.
            QueryStringBuilder url = new QueryStringBuilder("/BingoPlayer/GetBingoPlayerByGuid");

            url.Add("bingoPlayerGuid", bingoPlayerGuid);

            // The return type is nullable, so callers should handle a null player coming back from
            // the GET.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<BingoPlayer>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        /// <summary>
        /// View All BingoPlayers
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<BingoPlayer>?> GetAll()
        {
            QueryStringBuilder url = new QueryStringBuilder("/BingoPlayer/GetAll");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<IEnumerable<BingoPlayer>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        /// <summary>
        /// View BingoPlayers by Game
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<BingoPlayer>?> GetByGame(Guid gameGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/BingoPlayer/GetByGame");
            // The game GUID is sent under the key gameGuid; GetAll uses the same request shape
            // with no filter.
            url.Add("gameGuid", gameGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<IEnumerable<BingoPlayer>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        /// <summary>
        /// View BingoPlayers by Name Search
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<BingoPlayer>?> GetByNameSearch(string search)
        {
            QueryStringBuilder url = new QueryStringBuilder("/BingoPlayer/GetByNameSearch");
            // The search text goes to the server unchanged, so any matching rule is applied by the
            // endpoint.
            url.Add("search", search);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<IEnumerable<BingoPlayer>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<bool> AddBingoPlayer(BingoPlayer bingoPlayer)
        {
            QueryStringBuilder url = new QueryStringBuilder("/BingoPlayer/AddBingoPlayer");


            // The full BingoPlayer is sent as the POST body, and the bool reply is returned
            // unchanged.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, BingoPlayer>(url: url.ToString(), editModel: bingoPlayer, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        public async Task<bool> UpdateBingoPlayer(BingoPlayer bingoPlayer)
        {
            QueryStringBuilder url = new QueryStringBuilder("/BingoPlayer/UpdateBingoPlayer");


            // Update uses PUT rather than POST but otherwise matches AddBingoPlayer's body and
            // bool result.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PutAsync<bool,BingoPlayer>(url: url.ToString(), editModel: bingoPlayer, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }



    }
}
