/*
 * Talks to the server's FlexDefinition endpoints: one GET that returns the published
 * FlexDefinitionModel list with no parameters, and three POSTs that send either a list of
 * FlexAnswer or a single FlexAnswer as the body and return the server's bool. As in the other
 * managers, each call wraps the constructor's HttpClient in a new ZenvotraComponentApiBase and
 * attaches the current user's JWT.
 */
using FlexLibrary;
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class FlexDefinitionManager : ManagerBase
    {
        public FlexDefinitionManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions

        public async Task<List<FlexDefinitionModel>> GetPublished()
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexDefinition/GetPublished");

            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.GetAsync<List<FlexDefinitionModel>>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Read Actions

        #region Write Actions

        /// <summary>
        /// The whole answer list goes in one request body, so the server receives every answer in a
        /// single call.
        /// </summary>
        public async Task<bool> AddAnswer(List<FlexAnswer> answers)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexDefinition/AddAnswer");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<bool, List<FlexAnswer>>(queryString.ToString(), answers,
                      this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Deletion is sent as a POST with the answer as the body rather than as an HTTP DELETE.
        /// </summary>
        public async Task<bool> DeleteAnswer(FlexAnswer answer)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexDefinition/DeleteAnswer");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<bool, FlexAnswer>(queryString.ToString(), answer,
                      this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Also POSTs a single FlexAnswer; only the path differs from DeleteAnswer.
        /// </summary>
        public async Task<bool> UpdateCalculatedFields(FlexAnswer answer)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexDefinition/UpdateCalculatedFields");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<bool, FlexAnswer>(queryString.ToString(), answer,
 this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Write Actions
    }
}
