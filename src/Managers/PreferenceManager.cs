/*
 * Reads preference sets from the remote API, either the current set with no query parameters or
 * one set by its integer id. Both calls send the current user's JWT and return the deserialized
 * Preference.
 */
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class PreferenceManager : ManagerBase
    {
        public PreferenceManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<Preference> GetCurrentSet()
        {
            var qb = new QueryStringBuilder("/Preference/GetCurrentSet");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<Preference>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<Preference> GetPreferenceById(int preferenceSetId)
        {
            var qb = new QueryStringBuilder("/Preference/GetPreferenceById");
            // The int id goes out as the preferenceSetId query parameter, and nameof ties that key
            // to the parameter name, so the two must stay in step with the server.
            qb.Add(nameof(preferenceSetId), preferenceSetId);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<Preference>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }


    }
}
