/*
 * Sends an ErrorLog record to the server's error-log endpoint as a POST and returns the long the
 * server answers with, using the HttpClient and user token held by the manager.
 */
using ZenvotraApi.Shared.Logging;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class ErrorLogManager : ManagerBase
    {
        public ErrorLogManager(HttpClient httpClient, IAuthenticationService userAuth)
     {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #region Logging Area

        public async Task<long> AddErrorLogAsync(ErrorLog errorLog)
        {
            //queryString
            var queryString = new QueryStringBuilder("/ErrorLog/AddErrorLogAsync");
            //API call
            var api = new ZenvotraComponentApiBase(this.HttpClient);
         
            // The token is read at call time, and if UserAuth or CurrentUser is null, null is
            // passed in its place.
            return await api.PostAsync<long, ErrorLog>(queryString.ToString(), errorLog, this.UserAuth?.CurrentUser?.JwtToken);
        }

        #endregion Logging Area
    }
}
