/*
 * Obtains payment URLs from the remote API: GetPaymentUrl sends the amount due and the invoice
 * guid, GetTestPaymentUrl sends nothing, and both return a nullable ePayPolicy through a new
 * ZenvotraComponentApiBase with the current user's JWT.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers
{
    public class ePayPolicyManager : ManagerBase
    {
        public ePayPolicyManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        public async Task<ePayPolicy?> GetPaymentUrl(decimal totalDue, Guid invoiceGuid)
        {
            // The decimal total goes in the query string, so its text form is whatever
            // QueryStringBuilder produces for a decimal.
            var uri = new QueryStringBuilder("/ePayPolicy/GetPaymentUrl")
                .Add("totalDue", totalDue)
                .Add("invoiceGuid", invoiceGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<ePayPolicy?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<ePayPolicy?> GetTestPaymentUrl()
        {
            var uri = new QueryStringBuilder("/ePayPolicy/GetTestPaymentUrl");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<ePayPolicy?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
