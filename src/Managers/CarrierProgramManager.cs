/*
 * Fetches the full list of carrier programs from the server with one authenticated GET. The
 * constructor stores the HttpClient and the authentication service. GetAllCarrierPrograms then
 * builds a fixed url, creates a ZenvotraComponentApiBase over that client, and passes the current
 * user's JWT, read from UserAuth on each call.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Carrier;
using TorbeLia.Models;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    /// <summary>
    /// Manages operations related to carrier programs.
    /// </summary>
    public class CarrierProgramManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public CarrierProgramManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region

        public async Task<System.Collections.Generic.IEnumerable<CarrierProgram>?> GetAllCarrierPrograms()
        {
            QueryStringBuilder url = new QueryStringBuilder("/CarrierProgram/GetAllCarrierPrograms");

            // No query values are added. A null UserAuth or CurrentUser sends a null token, and
            // the result may be null, as the nullable return type allows.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.IEnumerable<CarrierProgram>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

    }
}
