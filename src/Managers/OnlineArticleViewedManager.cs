/*
 * Records that an account viewed an article, and clears an account's unread notifications for a
 * publish location, through two awaited POSTs to the /OnlineArticleViewed endpoints. Both send
 * their arguments twice: as query parameters and as a one-entry dictionary body keyed by the
 * account GUID.
 */
using ZenvotraApi.Shared.News;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;
using System.Collections.Generic;

namespace TorbeLia.Managers
{
    public class OnlineArticleViewedManager : ManagerBase
    {
        public OnlineArticleViewedManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        /// <summary>
        /// The bool returned by PostAsync is discarded, so the caller learns of a failure only
        /// through an exception, if the request layer throws one.
        /// </summary>
        public async Task CreateOnlineArticleViewEntry(Guid accountGuid, Guid onlineArticleGuid)
        {
            var urlBuilder = new QueryStringBuilder("/OnlineArticleViewed/CreateOnlineArticleViewEntry");
            urlBuilder
                .Add("accountGuid", accountGuid)
                .Add("onlineArticleGuid", onlineArticleGuid)
                ;

            Dictionary<Guid, Guid> data = new Dictionary<Guid, Guid>()
            {
                {accountGuid, onlineArticleGuid }
            };

            var req = new ZenvotraComponentApiBase(HttpClient);
            await req.PostAsync<bool, Dictionary<Guid, Guid>>(urlBuilder.ToString(), data, UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task ClearUnReadNotificationsByPublishLocation(Guid accountGuid, int publishLocation)
        {
            var urlBuilder = new QueryStringBuilder("/OnlineArticleViewed/ClearUnReadNotificationsByPublishLocation");
            urlBuilder
                .Add("accountGuid", accountGuid)
                .Add("publishLocation", publishLocation)
                ;

            // The dictionary has exactly one entry, mapping accountGuid to the int publish
            // location; publishLocation 2, for example, gives a body with the account GUID mapped
            // to 2.
            Dictionary<Guid, int> data = new Dictionary<Guid, int>()
            {
                {accountGuid, publishLocation }
            };

            var req = new ZenvotraComponentApiBase(HttpClient);
            await req.PostAsync<bool, Dictionary<Guid, int>>(urlBuilder.ToString(), data, UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
