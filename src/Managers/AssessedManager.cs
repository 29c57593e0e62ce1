/*
 * Client wrapper for records of assessed parties: fetch one by GUID, fetch one by name and
 * address, list all active ones, add one and update one. All five methods build the url from a
 * fixed path and query values, then call a fresh ZenvotraComponentApiBase over the shared
 * HttpClient with the JWT read from UserAuth on each call. Adds go out as POST and updates as PUT;
 * each sends the full model as the body and returns a bool result.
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
    public class AssessedManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public AssessedManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region


        public async Task<Assessed> GetAssessedByGuid(Guid assessedGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Assessed/GetAssessedByGuid");

            url.Add("assessedGuid", assessedGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<Assessed>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<Assessed> GetAssessedByNameAndAddress(string name, string address)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Assessed/GetAssessedByNameAndAddress");

            // Name and address are sent as two separate query values, name first, with no null or
            // empty check here.
            url.Add("name", name);

            url.Add("address", address);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<Assessed>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        /// <summary>
        /// Takes no filter; the server endpoint decides which records count as active.
        /// </summary>
        public async Task<System.Collections.Generic.IEnumerable<Assessed>?> GetAllActiveAssessed()
        {
            QueryStringBuilder url = new QueryStringBuilder("/Assessed/GetAllActiveAssessed");

            // If UserAuth or CurrentUser is null, the chain stops there and a null token is
            // passed.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.IEnumerable<Assessed>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        public async Task<bool> AddAssessed(Assessed assessed)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Assessed/AddAssessed");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, Assessed>(url: url.ToString(), editModel: assessed, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        public async Task<bool> UpdateAssessed(Assessed assessed)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Assessed/UpdateAssessed");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PutAsync<bool, Assessed>(url: url.ToString(), editModel: assessed, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
