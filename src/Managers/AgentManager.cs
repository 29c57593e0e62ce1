/*
 * Client-side wrapper for the agent endpoints: lookups by GUID, by email and by location,
 * creation, two kinds of update, and fetching a reset link. Every method builds a url from a fixed
 * path plus any query values, creates a fresh ZenvotraComponentApiBase over the shared HttpClient,
 * and awaits its typed GET or POST result. The bearer token comes from UserAuth at the moment of
 * each call.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Auth;
using TorbeLia.Models;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class AgentManager : ManagerBase
    {
        // ********************************************************************
        // *** "Class FULL Constructors" section
        // ********************************************************************

        #region Class FULL Constructors ... region

        /// <summary>
        /// *** "Full Constructor" ***  
        /// - Sets the values for all of the class's "properties."  
        /// </summary>
        public AgentManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            // The constructor only stores its two arguments and does not check either of them for
            // null.
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        #endregion ********************************** END -- Class "FULL Constructors" region

        /// <summary>
        /// Uses the same GUID key and request shape as GetAgentForPathfinder; the two differ only
        /// in the server path they call.
        /// </summary>
        public async Task<Agent> GetAgent(Guid agentGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/GetAgent");

            url.Add("agentGuid", agentGuid);

            // A null UserAuth or CurrentUser yields a null token rather than an exception.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<Agent>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<Agent> GetAgentByEmail(string emailAddress)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/GetAgentByEmail");

            // The email string is passed as is, with no trimming or null check here.
            url.Add("emailAddress", emailAddress);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<Agent>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<Agent> GetAgentForPathfinder(Guid agentGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/GetAgentForPathfinder");

            url.Add("agentGuid", agentGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<Agent>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }


        public async Task<bool> CreateAgent(Agent agent)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/CreateAgent");

            // Every write in this class (CreateAgent, UpdateMostRecentProducerEmployee and
            // UpdateSettings) uses POST, not PUT, and sends the whole Agent as the body.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, Agent>(url: url.ToString(), editModel: agent, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<bool> UpdateMostRecentProducerEmployee(Agent agent)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/UpdateMostRecentProducerEmployee");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, Agent>(url: url.ToString(), editModel: agent, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Declared nullable because the list comes straight from GetAsync, and this code does not
        /// replace a null result with an empty sequence.
        /// </summary>
        public async Task<System.Collections.Generic.IEnumerable<Agent>?> GetEditableActiveAgentsByLocation(Guid locationGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/GetEditableActiveAgentsByLocation");

            url.Add("locationGuid", locationGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<System.Collections.Generic.IEnumerable<Agent>>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<bool> UpdateSettings(Agent selectedAgent)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/UpdateSettings");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, Agent>(url: url.ToString(), editModel: selectedAgent, authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Returns an InviteLink rather than an Agent: the caller gets whatever link object the
        /// endpoint produces for the given agent GUID.
        /// </summary>
        public async Task<InviteLink> GetAgentResetLink(Guid agentGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Agent/GetAgentResetLink");

            url.Add("agentGuid", agentGuid);

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).GetAsync<InviteLink>(url: url.ToString(), authToken: this.UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
