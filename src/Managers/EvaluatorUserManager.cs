/*
 * Wraps the server's EvaluatorUser endpoints: four reads sent as GETs with one guid or name in the
 * query string, and an add and an update that send an EvaluatorUser body by POST and PUT and
 * return the server's bool. Each call builds a new ZenvotraComponentApiBase around the HttpClient
 * set in the constructor and passes the current user's JWT, which is null when UserAuth or its
 * CurrentUser is null. The reads return dashboard CV data, a single user, or a collection of users
 * for one evaluator.
 */
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class EvaluatorUserManager : ManagerBase
    {
        public EvaluatorUserManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions

        /// <summary>
        /// Returns dashboard CV data for one evaluator user, keyed by the evaluatorUserGuid query
        /// parameter.
        /// </summary>
        public async Task<DashboardCvData> GetDashboardCvDataByEvaluatorUser(Guid evaluatorUserGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluatorUser/GetDashboardCvDataByEvaluatorUser");
            queryString.Add(nameof(evaluatorUserGuid), evaluatorUserGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<DashboardCvData>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<EvaluatorUser> GetEvaluatorUserByGuid(Guid evaluatorUserGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluatorUser/GetEvaluatorUserByGuid");
            queryString.Add(nameof(evaluatorUserGuid), evaluatorUserGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<EvaluatorUser>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// The name goes into the query string under the key evaluatorUserName, taken from the
        /// parameter via nameof.
        /// </summary>
        public async Task<EvaluatorUser> GetEvaluatorUserByName(string evaluatorUserName)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluatorUser/GetEvaluatorUserByName");
            queryString.Add(nameof(evaluatorUserName), evaluatorUserName);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<EvaluatorUser>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// The company is identified by evaluatorGuid, sent under that key via nameof, and the
        /// response is deserialized as a collection of EvaluatorUser.
        /// </summary>
        public async Task<IEnumerable<EvaluatorUser>> GetAllByCompany(Guid evaluatorGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluatorUser/GetAllByCompany");
            queryString.Add(nameof(evaluatorGuid), evaluatorGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<IEnumerable<EvaluatorUser>>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Read Actions

        #region Write Actions

        public async Task<bool> AddEvaluatorUser(EvaluatorUser evaluatorUser)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluatorUser/AddEvaluatorUser");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<bool, EvaluatorUser>(queryString.ToString(), evaluatorUser, this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Sends the full EvaluatorUser by PUT to the path given below and returns the server's
        /// bool.
        /// </summary>
        public async Task<bool> UpdateEvaluatorUser(EvaluatorUser evaluatorUser)
        {
            //queryString
            var queryString = new QueryStringBuilder("/EvaluatorUser/UpdateEvaluator");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PutAsync<bool, EvaluatorUser>(queryString.ToString(), evaluatorUser, this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Write Actions
    }
}
