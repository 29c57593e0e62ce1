/*
 * Reads and records desktop software installs through the remote API. Two GET lookups return the
 * active users for a software id and one machine's version, and one POST adds a log entry. Each
 * call uses a new ZenvotraComponentApiBase over the injected HttpClient plus the current user's
 * JWT.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared;

namespace TorbeLia.Managers
{
    public class DesktopSoftwareVersionManager : ManagerBase
    {

        public DesktopSoftwareVersionManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }


        public async Task<IEnumerable<DesktopSoftwareVersion>?> GetActiveUsers(int softwareId)
        {
            var uri = new QueryStringBuilder("/DesktopSoftwareVersion/GetActiveUsers")
                    .Add("softwareId", softwareId);
            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<IEnumerable<DesktopSoftwareVersion>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Identifies the install by machine name and software id together, with both sent as query
        /// parameters; the result type is nullable, so callers must allow for null.
        /// </summary>
        public async Task<DesktopSoftwareVersion?> GetUserVersion(string machineName, int desktopSoftwareId)
        {
            var uri = new QueryStringBuilder("/DesktopSoftwareVersion/GetUserVersion")
                    .Add("machineName", machineName)
                    .Add("desktopSoftwareId", desktopSoftwareId);
            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DesktopSoftwareVersion?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<DesktopSoftwareVersion?> AddLog(DesktopSoftwareVersion logToAdd)
        {
            var uri = new QueryStringBuilder("/DesktopSoftwareVersion/AddLog");
            var api = new ZenvotraComponentApiBase(HttpClient);
            // Instead of returning a bool like a plain save, the response is deserialized as a
            // DesktopSoftwareVersion, so the caller reads back whatever the server returns for the
            // entry.
            return await api.PostAsync<DesktopSoftwareVersion?, DesktopSoftwareVersion>(uri.ToString(), logToAdd, UserAuth?.CurrentUser?.JwtToken);

        }


    }
}
