/*
 * Calls the server's FlexRating endpoints, all keyed by a flex response guid except
 * GenerateSelectedOptions, which posts a whole FlexRating. GetPricing is the only GET;
 * CreateManualSubmission and the three PDF updates are POSTs whose body is the flexResponseGuid
 * itself, and the PDF updates also put both guids in the query string. Results are deserialized as
 * FlexRating, possibly null. Every method builds a new ZenvotraComponentApiBase over the
 * HttpClient set in the constructor and passes the current user's JWT.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class FlexRatingManager : ManagerBase
    {
        public FlexRatingManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Read Actions

        /// <summary>
        /// The guid travels in the query string under the key flexResponseGuid, and the method
        /// returns whatever FlexRating the GET yields, null included.
        /// </summary>
        public async Task<FlexRating?> GetPricing
            (Guid flexResponseGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexRating/GetPricing");
            queryString.Add(nameof(flexResponseGuid), flexResponseGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.GetAsync<FlexRating>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Read Actions

        #region Write Actions

        /// <summary>
        /// No query parameters here: the guid is the POST body alone.
        /// </summary>
        public async Task<FlexRating> CreateManualSubmission
            (Guid flexResponseGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexRating/CreateManualSubmission");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<FlexRating?, Guid>(queryString.ToString(), flexResponseGuid,
                     this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<FlexRating?> UpdateQuotePdf
                    (Guid flexResponseGuid, Guid carrierMaximumOfferGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexRating/UpdateQuotePdf");
            // These keys are string literals, not nameof, so renaming the method's parameters
            // leaves the keys the server reads unchanged.
            queryString.Add("flexResponseGuid", flexResponseGuid);
            queryString.Add("carrierMaximumOfferGuid", carrierMaximumOfferGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<FlexRating?, Guid>(queryString.ToString(), flexResponseGuid,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<FlexRating?> UpdateAppPdf
                    (Guid flexResponseGuid, Guid carrierMaximumOfferGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexRating/UpdateAppPdf");
            // Query and body carry the same values as in UpdateQuotePdf; only the path differs.
            queryString.Add("flexResponseGuid", flexResponseGuid);
            queryString.Add("carrierMaximumOfferGuid", carrierMaximumOfferGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<FlexRating?, Guid>(queryString.ToString(), flexResponseGuid,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Same request shape as UpdateQuotePdf and UpdateAppPdf, with only the path changed.
        /// </summary>
        public async Task<FlexRating?> UpdateFlexPdfs
            (Guid flexResponseGuid, Guid carrierMaximumOfferGuid)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexRating/UpdateFlexPdfs");
            queryString.Add("flexResponseGuid", flexResponseGuid);
            queryString.Add("carrierMaximumOfferGuid", carrierMaximumOfferGuid);
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
            return await api.PostAsync<FlexRating?, Guid>(queryString.ToString(), flexResponseGuid,
                this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Sends the caller's FlexRating as the body and returns the server's FlexRating response,
        /// which may be null.
        /// </summary>
        public async Task<FlexRating?> GenerateSelectedOptions(FlexRating flexRating)
        {
            //queryString
            var queryString = new QueryStringBuilder("/FlexRating/GenerateSelectedOptions");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);

            return await api.PostAsync<FlexRating?, FlexRating>
                            (queryString.ToString(), flexRating, this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Write Actions
    }
}
