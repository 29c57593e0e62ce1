/*
 * Reads and writes FlexResponseSaveState records through the server's FlexResponseSaveState
 * endpoints. Three GETs fetch one state by flex response guid, one by policy prospect guid plus a
 * flex definition value, or all states for a policy prospect; three POSTs update insured details,
 * copy a project survey for a policy prospect, or save a whole state, and each returns the save
 * state the server answers with. Every call wraps the constructor's HttpClient in a new
 * ZenvotraComponentApiBase and passes the current user's JWT.
 */
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Flex;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class FlexResponseSaveStateManager : ManagerBase
    {
        public FlexResponseSaveStateManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions

        /// <summary>
        /// Keyed by flexResponseGuid in the query string; the response is requested as a nullable
        /// FlexResponseSaveState.
        /// </summary>
        public async Task<FlexResponseSaveState> GetFlexResponseSaveState(Guid flexResponseGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseSaveState/GetFlexResponseSaveState");
            queryString.Add(nameof(flexResponseGuid), flexResponseGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<FlexResponseSaveState?>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Both values go in the query string, keyed by their parameter names via nameof;
        /// flexDefinitionGuid is an int here, so it is sent as a number.
        /// </summary>
        public async Task<FlexResponseSaveState> GetFlexResponseSaveStateByPolicyProspectGuid(Guid policyProspectGuid, int flexDefinitionGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseSaveState/GetFlexResponseSaveStateByPolicyProspectGuid");
            queryString.Add(nameof(policyProspectGuid), policyProspectGuid);
            queryString.Add(nameof(flexDefinitionGuid), flexDefinitionGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<FlexResponseSaveState?>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Returns every save state for the prospect as a collection rather than a single match.
        /// </summary>
        public async Task<IEnumerable<FlexResponseSaveState>> GetAllFlexResponseSaveStateByPolicyProspectGuid(Guid policyProspectGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseSaveState/GetAllFlexResponseSaveStateByPolicyProspectGuid");
            queryString.Add(nameof(policyProspectGuid), policyProspectGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<IEnumerable<FlexResponseSaveState>>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }


        #endregion Read Actions

        #region Write Actions
        /// <summary>
        /// Sends a FlexUpdateInsured body rather than a full save state, and returns the
        /// FlexResponseSaveState the server answers with.
        /// </summary>
        public async Task<FlexResponseSaveState> UpdateInsured(FlexUpdateInsured flexUpdateInsured)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseSaveState/UpdateInsured");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<FlexResponseSaveState?, FlexUpdateInsured>(queryString.ToString(), flexUpdateInsured,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// The policyProspectGuid is the POST body, not a query parameter.
        /// </summary>
        public async Task<FlexResponseSaveState> CopyProjectSurveyAndAllInfo(Guid policyProspectGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseSaveState/CopyProjectSurveyAndAllInfo");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<FlexResponseSaveState?, Guid>(queryString.ToString(), policyProspectGuid,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Posts the complete state object, and callers receive the state the server returns.
        /// </summary>
        public async Task<FlexResponseSaveState> SaveFlexResponseSaveState(FlexResponseSaveState flexResponseSaveState)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseSaveState/SaveFlexResponseSaveState");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<FlexResponseSaveState?, FlexResponseSaveState>(queryString.ToString(), flexResponseSaveState,
                this.UserAuth?.CurrentUser?.JwtToken);
        }
        #endregion Write Actions
    }
}
