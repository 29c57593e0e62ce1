/*
 * Fetches the FormCoverageIssue records for a list of form numbers with one authenticated GET,
 * passing the list in the query string and using the HttpClient and auth service set in the
 * constructor.
 */
using ZenvotraApi.Shared.Coverage;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class FormCoverageIssueManager : ManagerBase
    {
        public FormCoverageIssueManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }
        #region Read Actions

        public async Task<IEnumerable<FormCoverageIssue>?> GetByFormNumbers(List<string> formNumbers)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FormCoverageIssue/GetByFormNumbers");
            queryString.Add(nameof(formNumbers), formNumbers);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            // The response is read as a nullable List and handed back as a nullable IEnumerable.
            return await api.GetAsync<List<FormCoverageIssue>?>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }
        #endregion Read Actions
    }
}
