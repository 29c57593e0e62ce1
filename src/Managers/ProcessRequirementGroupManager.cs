/*
 * Reads and changes process requirement groups through the remote API. Groups are listed either
 * all at once or for one integer process id. Adds POST and updates PUT a
 * ProfileIssueRequirementAndStatus object. Deletion sends the process id and the group GUID as
 * query parameters on a DELETE. Each call wraps the shared HttpClient in a new
 * ZenvotraComponentApiBase and passes the current user's JWT.
 */
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class ProcessRequirementGroupManager : ManagerBase
    {
        public ProcessRequirementGroupManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<IEnumerable<ProcessRequirementGroup>> GetAllProcessRequirementGroups()
        {
            var qb = new QueryStringBuilder("/ProcessRequirementGroup/GetAllProcessRequirementGroups");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessRequirementGroup>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<ProcessRequirementGroup>> GetProcessRequirementGroupsByProcess(int processId)
        {
            var qb = new QueryStringBuilder("/ProcessRequirementGroup/GetProcessRequirementGroupsByProcess");
            // Processes are keyed by an int here while groups use a GUID, so the processId query
            // key carries an integer.
            qb.Add(nameof(processId), processId);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessRequirementGroup>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> AddProfileIssueRequirementAndStatus(ProfileIssueRequirementAndStatus profileIssueRequirementAndStatus)
        {
            var qb = new QueryStringBuilder("/ProcessRequirementGroup/AddProfileIssueRequirementAndStatus");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.PostAsync<bool, ProfileIssueRequirementAndStatus>(qb.ToString()!, profileIssueRequirementAndStatus, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> UpdateProcessRequirementGroupAndIssues(ProfileIssueRequirementAndStatus profileIssueRequirementAndStatus)
        {
            var qb = new QueryStringBuilder("/ProcessRequirementGroup/UpdateProcessRequirementGroupAndIssues");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // Add and update take the same ProfileIssueRequirementAndStatus type, with add using
            // POST on one route and update using PUT on another.
            var result = await comBase.PutAsync<bool, ProfileIssueRequirementAndStatus>(qb.ToString()!, profileIssueRequirementAndStatus, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> DeleteProcessRequirementGroupAndChildren(int processId, Guid requirementGroupGuid)
        {
            var qb = new QueryStringBuilder("/ProcessRequirementGroup/DeleteProcessRequirementGroupAndChildren");
            // DeleteAsync takes no body, so both the int process id and the group GUID travel as
            // query parameters, keyed processId and requirementGroupGuid through nameof.
            qb.Add(nameof(processId), processId);
            qb.Add(nameof(requirementGroupGuid), requirementGroupGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // One bool comes back for the whole delete, and nothing in the result shows which rows
            // were removed.
            var result = await comBase.DeleteAsync<bool>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }
    }
}
