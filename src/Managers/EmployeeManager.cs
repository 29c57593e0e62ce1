/*
 * Makes two GET calls for employee data: website bios, which takes no input, and the experts for
 * one cob guid. Each call uses a new ZenvotraComponentApiBase over the injected HttpClient with
 * the current user's JWT.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers
{
    public class EmployeeManager : ManagerBase
    {
        public EmployeeManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        public async Task<IEnumerable<Employee>?> GetWebsiteEmployeeBios()
        {
            var uri = new QueryStringBuilder("/Employee/GetWebsiteEmployeeBios");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<IEnumerable<Employee>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<CobExperts?> GetCobExperts(Guid cobGuid)
        {
            // The cob guid is the only query parameter, and because the result is nullable,
            // callers must handle a null CobExperts.
            var uri = new QueryStringBuilder("/Employee/GetCobExperts").Add("cobGuid", cobGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<CobExperts?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
