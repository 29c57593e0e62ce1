/*
 * Retrieves every category with a single authenticated GET. The constructor stores the HttpClient
 * and authentication service, and GetAllCategories builds a fixed url and calls a fresh
 * ZenvotraComponentApiBase with the JWT taken from UserAuth at call time.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Survey;
using TorbeLia.Models;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class CategoryManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public CategoryManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region


        public async Task<System.Collections.Generic.IEnumerable<Category>?> GetAllCategories()
        {
            QueryStringBuilder url = new QueryStringBuilder("/Category/GetAllCategories");

            // The list is returned as GetAsync yields it; the nullable return type leaves room for
            // a null result rather than an empty list.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.IEnumerable<Category>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

    }
}
