/*
 * Loads claims templates from the server's GetForFrontEnd endpoint with one authenticated GET. The
 * constructor stores the HttpClient and authentication service, which the method uses to create a
 * ZenvotraComponentApiBase and to attach the current user's JWT.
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
    public class ClaimsTemplateManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public ClaimsTemplateManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region

        public async Task<System.Collections.Generic.IEnumerable<ClaimsTemplate>?> GetForFrontEnd()
        {
            QueryStringBuilder url = new QueryStringBuilder("/ClaimsTemplate/GetForFrontEnd");

            // No filter is sent, so the endpoint decides which templates come back. A null
            // UserAuth or CurrentUser means a null token is passed.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.IEnumerable<ClaimsTemplate>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

    }
}
