/*
 * Wraps three agency-license endpoints. Each method builds a request url from a fixed path and
 * hands it to a new ZenvotraComponentApiBase bound to the HttpClient passed to the constructor,
 * then returns the typed result. The constructor must run first, since every method reads
 * HttpClient and UserAuth. The auth token is read from UserAuth on each call rather than stored.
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
    public class AgencyLicenseManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public AgencyLicenseManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }
        #endregion ********************************** END -- Class "FULL Constructors" region


        public async Task<AgencyLicense> GetAgencyLicenseAsync(Guid agencyLicenseGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/AgencyLicense/GetAgencyLicenseAsync");

            // The key is spelled AgencyLicenseGuid with a capital A, unlike the camel-case keys
            // used by the other managers.
            url.Add("AgencyLicenseGuid", agencyLicenseGuid);

            // If UserAuth or its CurrentUser is null, the null-conditional chain passes a null
            // token instead of throwing.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<AgencyLicense>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        
        public async Task<bool> CreateAgencyLicenseAsync(AgencyLicense agencyLicenseToEdit)
        {
            QueryStringBuilder url = new QueryStringBuilder("/AgencyLicense/CreateAgencyLicenseAsync");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, AgencyLicense>(url: url.ToString(), editModel: agencyLicenseToEdit, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        public async Task<bool> UpdateAgencyLicenseAsync(AgencyLicense agencyLicenseToEdit)
        {
            QueryStringBuilder url = new QueryStringBuilder("/AgencyLicense/UpdateAgencyLicenseAsync");

            // Creation is sent with POST and update with PUT; both carry the whole model in the
            // body and expect a bool back.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PutAsync<bool, AgencyLicense>(url: url.ToString(), editModel: agencyLicenseToEdit, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


    }
}
