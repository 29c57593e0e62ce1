/*
 * Fetches coverage issues from the remote API with GET calls only. One method returns the whole
 * list; the other two narrow it to a requirement group, or to a process within that group. Each
 * call creates its own ZenvotraComponentApiBase on the shared HttpClient and attaches the current
 * user's JWT, or null when UserAuth or its CurrentUser is null.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared.Coverage;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.Vetting;

namespace TorbeLia.Managers
{
    public class CoverageIssueManager : ManagerBase
    {
        public CoverageIssueManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        public async Task<IEnumerable<CoverageIssue>?> GetAllCoverageIssues()
        {
            var uri = new QueryStringBuilder("/CoverageIssue/GetAllCoveageIssues");

            var api = new ZenvotraComponentApiBase(HttpClient);
            // The result type is nullable, so callers must handle a null list as well as an empty
            // one.
            return await api.GetAsync<IEnumerable<CoverageIssue>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<IEnumerable<CoverageVerifierCoverageIssue>?> GetForCoverageVerifierByRequirementGroup(Guid requirementGroupGuid)
        {
            var uri = new QueryStringBuilder("/CoverageIssue/GetForCoverageVerifierByRequirementGroup")
                .Add("requirementGroupGuid", requirementGroupGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<IEnumerable<CoverageVerifierCoverageIssue>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }


        /// <summary>
        /// Uses the same route shape as the group-only lookup but adds processId, and both values
        /// travel in the query string; the argument order matches the order of the Add calls.
        /// </summary>
        public async Task<IEnumerable<CoverageVerifierCoverageIssue>?> GetForCoverageVerifierByProcessAndRequirementGroup(int processId, Guid requirementGroupGuid)
        {
            var uri = new QueryStringBuilder("/CoverageIssue/GetForCoverageVerifierByProcessAndRequirementGroup")
                .Add("processId", processId)
                .Add("requirementGroupGuid", requirementGroupGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<IEnumerable<CoverageVerifierCoverageIssue>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
