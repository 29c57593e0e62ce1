/*
 * Wraps the server's Evaluator endpoints: two lookups, by guid or by name, sent as GETs with the
 * value in the query string, and an add and an update that send the whole Evaluator as the body by
 * POST and PUT and return the server's bool. Each method builds its path with QueryStringBuilder,
 * makes a new ZenvotraComponentApiBase over the shared HttpClient and attaches the current user's
 * JWT, so the constructor must have set HttpClient and UserAuth before any call.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class EvaluatorManager : ManagerBase
    {
        public EvaluatorManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions
        public async Task<Evaluator> GetEvaluatorByGuid(Guid evaluatorGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/Evaluator/GetEvaluatorByGuid");
            // nameof makes the query key follow the parameter name, so renaming evaluatorGuid also
            // renames the key the server receives.
            queryString.Add(nameof(evaluatorGuid), evaluatorGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<Evaluator>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }
        public async Task<Evaluator> GetEvaluatorByName(string evaluatorName)
        {
            //queryString
            var queryString = new QueryStringBuilder("/Evaluator/GetEvaluatorByName");
            queryString.Add(nameof(evaluatorName), evaluatorName);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<Evaluator>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Read Actions

        #region Write Actions

        public async Task<bool> AddEvaluator(Evaluator evaluator)
        {
            //queryString
            var queryString = new QueryStringBuilder("/Evaluator/AddEvaluator");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<bool, Evaluator>(queryString.ToString(), evaluator, this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<bool> UpdateEvaluator(Evaluator evaluator)
        {
            //queryString
            var queryString = new QueryStringBuilder("/Evaluator/UpdateEvaluator");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            // Update uses PUT where add uses POST; both send the same Evaluator body.
            return await api.PutAsync<bool, Evaluator>(queryString.ToString(), evaluator, this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Write Actions
    }
}
