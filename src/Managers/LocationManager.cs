/*
 * Wraps the server's /Location endpoints: one GET by location GUID, plus a create and an update
 * that send the whole Location object as the request body. Each call builds its path with
 * QueryStringBuilder and uses a new ZenvotraComponentApiBase over the shared HttpClient. It passes
 * the current user's JWT, or null when no user is available.
 */
using ZenvotraApi.Shared;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;

namespace TorbeLia.Managers
{
    public class LocationManager : ManagerBase
    {
        public LocationManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        public async Task<Location> GetLocation(Guid locationGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Location/GetLocation");
            urlBuilder
                .Add("locationGuid", locationGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<Location>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// No query parameters are added, so the builder yields just the path. Create uses POST
        /// while update uses PUT, and both return the response read as a bool.
        /// </summary>
        public async Task<bool> CreateLocation(Location location)
        {
            var urlBuilder = new QueryStringBuilder("/Location/CreateLocation");

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PostAsync<bool, Location>(urlBuilder.ToString(), location, UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<bool> UpdateLocation(Location location)
        {
            var urlBuilder = new QueryStringBuilder("/Location/UpdateLocation");

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PutAsync<bool, Location>(urlBuilder.ToString(), location, UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
