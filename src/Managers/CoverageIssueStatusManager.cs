/*
 * Retrieves the full list of coverage issue statuses with one GET, using a new
 * ZenvotraComponentApiBase over the injected HttpClient and the current user's JWT, or null when
 * UserAuth or its CurrentUser is null.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared.Coverage;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers
{
    public class CoverageIssueStatusManager : ManagerBase
    {
        public CoverageIssueStatusManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        public async Task<IEnumerable<CoverageIssueStatus>?> GetAllCoverageIssueStatuses()
        {
            var uri = new QueryStringBuilder("/CoverageIssueStatus/GetAllCoveageIssueStatuses");

            var api = new ZenvotraComponentApiBase(HttpClient);
            // The result is nullable, so callers should treat null separately from an empty list.
            return await api.GetAsync<IEnumerable<CoverageIssueStatus>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
