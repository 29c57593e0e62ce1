/*
 * Reads and updates API keys through the server. It offers two lookups, one by enum name and one
 * by owner GUID, and one POST that saves a changed key value. Each call builds its url, creates a
 * new ZenvotraComponentApiBase over the constructor's HttpClient, and attaches the current user's
 * JWT read from UserAuth at call time.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using TorbeLia.Models;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class ApiKeyManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public ApiKeyManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region

        public async Task<ApiKey> GetApiKeyByName(LookupsApiKeyEnum apiKeyName)
        {
            QueryStringBuilder url = new QueryStringBuilder("/ApiKey/GetApiKeyByName");

            // The enum value itself is handed to the builder, and QueryStringBuilder decides how
            // it is rendered into the url.
            url.Add("apiKeyName", apiKeyName);

            // A null UserAuth or CurrentUser makes the chain pass a null token.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<ApiKey>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }
        public async Task<ApiKey> GetApiKeyByOwner(Guid apiOwnerGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/ApiKey/GetApiKeyByOwner");

            url.Add("apiOwnerGuid", apiOwnerGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<ApiKey>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }
        public async Task<bool> UpdateApiKeyValue(ApiKey apiKey)
        {
            QueryStringBuilder url = new QueryStringBuilder("/ApiKey/UpdateApiKeyValue");

            // The whole ApiKey object is posted as the body, so the server receives every field
            // and not just the value.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, ApiKey>(url: url.ToString(), editModel: apiKey, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
