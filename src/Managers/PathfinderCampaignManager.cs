/*
 * Fetches a PathfinderCampaign by GUID through authenticated GETs on the shared HttpClient, each
 * built with QueryStringBuilder and a new ZenvotraComponentApiBase.
 */
using ZenvotraApi.Shared;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;

namespace TorbeLia.Managers
{
    public class PathfinderCampaignManager : ManagerBase
    {
        public PathfinderCampaignManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        /// <summary>
        /// Sends pathfinderCampaignGuid as the only query parameter.
        /// </summary>
        public async Task<PathfinderCampaign> GetPathfinderCampaign(Guid pathfinderCampaignGuid)
        {
            var urlBuilder = new QueryStringBuilder("/PathfinderCampaign/GetPathfinderCampaign");
            urlBuilder
                .Add("pathfinderCampaignGuid", pathfinderCampaignGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<PathfinderCampaign>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Takes the same argument and returns the same type as GetPathfinderCampaign; only the
        /// endpoint path differs. The Async suffix names the server action, since both client
        /// methods are already asynchronous.
        /// </summary>
        public async Task<PathfinderCampaign> GetPathfinderCampaignAsync(Guid pathfinderCampaignGuid)
        {
            var urlBuilder = new QueryStringBuilder("/PathfinderCampaign/GetPathfinderCampaignAsync");
            urlBuilder
                .Add("pathfinderCampaignGuid", pathfinderCampaignGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<PathfinderCampaign>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
