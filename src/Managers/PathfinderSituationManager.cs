/*
 * Fetches the list of pathfinder situations for one cob GUID from the remote API, sending the
 * current user's JWT, and this is the only call this manager exposes.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class PathfinderSituationManager : ManagerBase
    {
        public PathfinderSituationManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<List<PathfinderSituation>> GetAllSituationsByCob(Guid cobGuid)
        {
            var qb = new QueryStringBuilder("/PathfinderSituation/GetAllSituationsByCob");
            // The query key is the literal text cobGuid, taken from the parameter name via nameof.
            qb.Add(nameof(cobGuid), cobGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<List<PathfinderSituation>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }
    }
}
