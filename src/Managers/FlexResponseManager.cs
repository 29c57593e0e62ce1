/*
 * Fetches FlexResponse records from the server by their own guid or by a linking guid, and posts
 * new ones. The two GETs put the guid in the query string under the parameter's name and may yield
 * null; the POST sends the FlexResponse as the body and returns the one the server answers with.
 * Each call builds a ZenvotraComponentApiBase over the constructor's HttpClient and passes the
 * current user's JWT.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class FlexResponseManager : ManagerBase
    {
        public FlexResponseManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions

        public async Task<FlexResponse?> GetFlexResponseByGuid(Guid flexResponseGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponse/GetFlexResponseByGuid");
            queryString.Add(nameof(flexResponseGuid), flexResponseGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<FlexResponse?>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Looks a response up by linkingGuid, sent under that key, instead of by the response's
        /// own guid.
        /// </summary>
        public async Task<FlexResponse?> GetByLinkingGuid(Guid linkingGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponse/GetByLinkingGuid");
            queryString.Add(nameof(linkingGuid), linkingGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<FlexResponse?>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Read Actions

        #region Write Actions

        public async Task<FlexResponse> AddNewResponse(FlexResponse flexResponse)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexResponse/AddNewResponse");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<FlexResponse?, FlexResponse>(queryString.ToString(), flexResponse,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Write Actions
    }
}
