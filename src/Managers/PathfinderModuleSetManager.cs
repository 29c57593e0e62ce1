/*
 * Fetches a PathfinderModuleSet by GUID from two /PathfinderModuleSet endpoints, each an
 * authenticated GET built the same way as in the other managers.
 */
using ZenvotraApi.Shared;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;

namespace TorbeLia.Managers
{
    public class PathfinderModuleSetManager : ManagerBase
    {
        public PathfinderModuleSetManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        public async Task<PathfinderModuleSet> GetPathfinderModuleSet(Guid pathfinderModuleSetGuid)
        {
            var urlBuilder = new QueryStringBuilder("/PathfinderModuleSet/GetPathfinderModuleSet");
            urlBuilder
                .Add("pathfinderModuleSetGuid", pathfinderModuleSetGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<PathfinderModuleSet>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Differs from GetPathfinderModuleSet in the endpoint path and in the query parameter
        /// name, destinationPathfinderModuleSetGuid, which the builder sends as written. The same
        /// GUID passed to the other method goes out under a different key.
        /// </summary>
        public async Task<PathfinderModuleSet> GetPathfinderModuleSetAsync(Guid destinationPathfinderModuleSetGuid)
        {
            var urlBuilder = new QueryStringBuilder("/PathfinderModuleSet/GetPathfinderModuleSetAsync");
            urlBuilder
                .Add("destinationPathfinderModuleSetGuid", destinationPathfinderModuleSetGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<PathfinderModuleSet>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
