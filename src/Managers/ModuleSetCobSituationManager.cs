/*
 * Looks up a Pathfinder module set by class-of-business GUID and situation id through a single
 * authenticated GET on the shared HttpClient.
 */
using ZenvotraApi.Shared;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;

namespace TorbeLia.Managers
{
    public class ModuleSetCobSituationManager : ManagerBase
    {
        public ModuleSetCobSituationManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        /// <summary>
        /// A GET action that uses the inputs to find the
        ///     module set matching them.
        /// 
        ///     Inputs: { classOfBusinessGuid, pathfinderSituationId }
        /// </summary>
        public async Task<PathfinderModuleSetCobSituation> Get(Guid classOfBusinessGuid, int pathfinderSituationId)
        {
            // The path uses the PathfinderModuleSetCobSituation controller name, not this class's
            // name. Both inputs go into the query string, and the int id is passed without any
            // range check.
            var urlBuilder = new QueryStringBuilder("/PathfinderModuleSetCobSituation/Get");
            urlBuilder
                .Add("classOfBusinessGuid", classOfBusinessGuid)
                .Add("pathfinderSituationId", pathfinderSituationId)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<PathfinderModuleSetCobSituation>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
