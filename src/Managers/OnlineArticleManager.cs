/*
 * Reads online articles from the /OnlineArticle endpoints. It can fetch the set shown in
 * Pathfinder for an agent, one article by GUID, all articles of a publish type, or an account's
 * unread news for a publish location. Each method adds its arguments as query parameters, makes a
 * fresh ZenvotraComponentApiBase over the shared HttpClient and awaits a GET with the current
 * user's JWT. The result types are declared nullable, so callers must handle a null result.
 */
using ZenvotraApi.Shared.News;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;
using System.Collections.Generic;
using ZenvotraApi.Shared.Enums;

namespace TorbeLia.Managers
{
    public class OnlineArticleManager : ManagerBase
    {
        public OnlineArticleManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        public async Task<IEnumerable<OnlineArticle>?> GetForPathfinder(Guid agentGuid)
        {
            var urlBuilder = new QueryStringBuilder("/OnlineArticle/GetForPathfinder");
            urlBuilder
                .Add("agentGuid", agentGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<IEnumerable<OnlineArticle>>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<OnlineArticle?> GetArticle(Guid articleGuid)
        {
            var urlBuilder = new QueryStringBuilder("/OnlineArticle/GetArticle");
            urlBuilder
                .Add("articleGuid", articleGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<OnlineArticle>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// publishType is a plain int here, so no enum validation happens before it reaches the
        /// query string.
        /// </summary>
        public async Task<IEnumerable<OnlineArticle>?> GetOnlineArticlesByPublishType(int publishType)
        {
            var urlBuilder = new QueryStringBuilder("/OnlineArticle/GetOnlineArticlesByPublishType");
            urlBuilder
                .Add("publishType", publishType)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<IEnumerable<OnlineArticle>>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Unlike the others, this method takes the publish location as PublishLocationEnum, and
        /// its query-string form is whatever the builder's Add produces for an enum.
        /// </summary>
        public async Task<IEnumerable<OnlineArticle>?> GetUnreadOnlineNewsArticles(Guid accountGuid, PublishLocationEnum publishLocation)
        {
            var urlBuilder = new QueryStringBuilder("/OnlineArticle/GetUnreadOnlineNewsArticles");
            urlBuilder
                .Add("accountGuid", accountGuid)
                .Add("publishLocation", publishLocation)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<IEnumerable<OnlineArticle>>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
