/*
 * Fetches the list of NearestNeighbor records for a policy prospect from
 * /NearestNeighbor/GetNeighbors, using the shared HttpClient and the current user's JWT.
 */
using ZenvotraApi.Shared.Policy;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;
using System.Collections.Generic;

namespace TorbeLia.Managers
{
    public class NearestNeighborManager : ManagerBase
    {
        public NearestNeighborManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        /// <summary>
        /// The list comes straight from GetAsync, with no filtering or ordering applied here.
        /// </summary>
        public async Task<List<NearestNeighbor>> GetNeighbors(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/NearestNeighbor/GetNeighbors");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<List<NearestNeighbor>>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
