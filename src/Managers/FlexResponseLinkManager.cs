/*
 * Reads, creates and updates FlexResponseLink records through the server: a GET keyed by flex
 * response guid, and two POSTs that send a FlexResponseLink as the body. Create returns the link
 * the server sends back, while update returns only the server's bool. Each call uses a new
 * ZenvotraComponentApiBase over the constructor's HttpClient and the current user's JWT.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class FlexResponseLinkManager : ManagerBase
    {
        public FlexResponseLinkManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions

        public async Task<FlexResponseLink> GetFlexResponseLink(Guid flexResponseGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseLink/GetFlexResponseLink");
            // The guid is sent under the key flexResponseGuid, taken via nameof from the
            // parameter.
            queryString.Add(nameof(flexResponseGuid), flexResponseGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<FlexResponseLink?>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Read Actions

        #region Write Actions

        public async Task<FlexResponseLink> CreateNewResponseLink(FlexResponseLink flexResponseLink)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseLink/CreateNewResponseLink");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            // Returns the FlexResponseLink the server answers with after the caller's link is
            // posted as the body.
            return await api.PostAsync<FlexResponseLink?, FlexResponseLink>(queryString.ToString(), flexResponseLink,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Updates are sent as POST here, where the Evaluator managers use PUT.
        /// </summary>
        public async Task<bool> UpdateFlexResponseLink(FlexResponseLink flexResponseLink)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponseLink/UpdateFlexResponseLink");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<bool, FlexResponseLink>(queryString.ToString(), flexResponseLink,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Write Actions
    }
}
