/*
 * Wraps five path recording endpoints of a remote API as async calls. Each method builds a
 * relative route with QueryStringBuilder, wraps the injected HttpClient in a new
 * ZenvotraComponentApiBase and sends the request with the current user's JWT. Reads pass their
 * filter as query parameters. Add and archive post the recording and return the server's bool.
 * Between calls the manager keeps only the client and the authentication service set in the
 * constructor.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class PathfinderRecordingManager : ManagerBase
    {
        /// <summary>
        /// HttpClient and UserAuth are assigned here but not declared in this class, so they come
        /// from ManagerBase. Neither is null-checked, and every method below wraps this same
        /// HttpClient.
        /// </summary>
        public PathfinderRecordingManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<IEnumerable<PathRecording>> GetAllRecordings()
        {
            var qb = new QueryStringBuilder("/PathfinderRecording/GetAllRecordings");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // UserAuth and CurrentUser are read with ?., so a missing service or a signed-out user
            // passes a null token here instead of throwing.
            var result = await comBase.GetAsync<IEnumerable<PathRecording>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<PathRecording> GetRecording(Guid pathRecordingGuid)
        {
            var qb = new QueryStringBuilder("/PathfinderRecording/GetRecording");
            // nameof makes the query key match the parameter name, so renaming pathRecordingGuid
            // also changes the key the server receives.
            qb.Add(nameof(pathRecordingGuid), pathRecordingGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<PathRecording>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<PathRecording>> GetAllRecordingsByAgent(Guid agentGuid)
        {
            var qb = new QueryStringBuilder("/PathfinderRecording/GetAllRecordingsByAgent");
            qb.Add(nameof(agentGuid), agentGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<PathRecording>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> AddPathRecording(PathRecording pathRecording)
        {
            var qb = new QueryStringBuilder("/PathfinderRecording/AddPathRecording");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.PostAsync<bool, PathRecording>(qb.ToString()!, pathRecording, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> ArchivePathRecording(PathRecording pathRecording)
        {
            var qb = new QueryStringBuilder("/PathfinderRecording/ArchivePathRecording");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // Archive uses the same body type as AddPathRecording on its own route, and the bool
            // is returned unchanged.
            var result = await comBase.PostAsync<bool, PathRecording>(qb.ToString()!, pathRecording, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }
    }
}
