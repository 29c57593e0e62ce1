/*
 * Searches class-of-business records on the server and returns them as lists. It offers the
 * GetAllCobsByNaics search term, a search term together with a GUID, and a fixed set for the mini
 * survey. Each method builds a url from a fixed path and any query values, then awaits a new
 * ZenvotraComponentApiBase over the shared HttpClient with the JWT read from UserAuth at call
 * time.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared;

using TorbeLia.Models;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    /// <summary>
    /// A manager class responsible for managing class of business records.
    /// </summary>
    public class ClassOfBusinessManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// Initializes a new instance of the ClassOfBusinessManager class.
        /// </summary>
        /// <param name="httpClient">The HttpClient used to make API requests.</param>
        /// <param name="userAuth">The authentication service used to authenticate users.</param>
        public ClassOfBusinessManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region

        /// <summary>
        /// Returns a List rather than an IEnumerable, so callers can index and count the result
        /// directly once they have checked it for null.
        /// </summary>
        public async Task<System.Collections.Generic.List<ClassOfBusiness>?> GetAllCobsByNaics(string searchTerm)
        {
            QueryStringBuilder url = new QueryStringBuilder("/ClassOfBusiness/GetAllCobsByNaics");

            url.Add("searchTerm", searchTerm);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.List<ClassOfBusiness>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<System.Collections.Generic.List<ClassOfBusiness>?> GetAllCobsBySearchTerm(string searchTerm, Guid cobGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/ClassOfBusiness/GetAllCobsBySearchTerm");

            // searchTerm is added before cobGuid. Both are sent on every call, and this code does
            // not skip an empty term or an empty GUID.
            url.Add("searchTerm", searchTerm);

            url.Add("cobGuid", cobGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.List<ClassOfBusiness>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<System.Collections.Generic.List<ClassOfBusiness>?> GetCobsForMiniSurvey()
        {
            QueryStringBuilder url = new QueryStringBuilder("/ClassOfBusiness/GetCobsForMiniSurvey");

            // Takes no arguments, so the set returned depends only on the endpoint and the
            // caller's token.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.List<ClassOfBusiness>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

    }
}
