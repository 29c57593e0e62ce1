/*
 * Wraps the process instance endpoints of the remote API. Reads return one instance by its own
 * GUID, by an assessed GUID or for a drill-down view, or return lists of instances by evaluator or
 * for a view with no filter. Writes add an instance, create instances and history from one
 * parameter object, create an invite-to-upload policy link, and update an instance by PUT on two
 * routes. All ten methods follow the same steps: build the route, wrap the shared HttpClient in a
 * new ZenvotraComponentApiBase and send the current user's JWT.
 */
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class ProcessInstanceManager : ManagerBase
    {
        public ProcessInstanceManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<ProcessInstance> GetProcessInstanceByGuid(Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/GetProcessInstanceByGuid");
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<ProcessInstance>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<ProcessInstance> GetProcessInstanceByAssessed(Guid assessedGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/GetProcessInstanceByAssessed");
            // Looks up by the assessed GUID on its own route and still returns a single
            // ProcessInstance rather than a list.
            qb.Add(nameof(assessedGuid), assessedGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<ProcessInstance>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<ProcessInstance> GetForZenvotraViewDrillDown(Guid processInstanceGuid)
        {
            // Uses the same key as GetProcessInstanceByGuid but a separate route, so callers pick
            // the server action by method, not by parameter.
            var qb = new QueryStringBuilder("/ProcessInstance/GetForZenvotraViewDrillDown");
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<ProcessInstance>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<ProcessInstance>> GetProcessInstancesByEvaluator(Guid evaluatorGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/GetProcessInstancesByEvaluator");
            qb.Add(nameof(evaluatorGuid), evaluatorGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessInstance>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<ProcessInstance>> GetForZenvotraView()
        {
            // No query parameters are added, so the route and the user's JWT are all the request
            // carries.
            var qb = new QueryStringBuilder("/ProcessInstance/GetForZenvotraView");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessInstance>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> AddProcessInstance(ProcessInstance processInstance)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/AddProcessInstance");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.PostAsync<bool, ProcessInstance>(qb.ToString()!, processInstance, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> CreateAllProcessInstancesAndHistory(CreateAllProcessInstancesAndHistoryParams processInstancesAndHistoryParams)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/CreateAllProcessInstancesAndHistory");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // The whole parameter object goes in one POST and one bool comes back, so a false does
            // not show which part of the work failed.
            var result = await comBase.PostAsync<bool, CreateAllProcessInstancesAndHistoryParams>(qb.ToString()!, processInstancesAndHistoryParams, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<InviteToUploadResult> CreateInviteToUploadPolicyLink(CreateInviteToUploadPolicyLinkParams inviteToUploadPolicyLinkParams)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/CreateInviteToUploadPolicyLink");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // Unlike the other writes, this POST reads the response as InviteToUploadResult
            // instead of a bool, so callers get the server's result object back.
            var result = await comBase.PostAsync<InviteToUploadResult, CreateInviteToUploadPolicyLinkParams>(qb.ToString()!, inviteToUploadPolicyLinkParams, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> UpdateProcessInstance(ProcessInstance processInstance)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/UpdateProcessInstance");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // Sends the full ProcessInstance as the PUT body and returns the server's bool
            // unchanged.
            var result = await comBase.PutAsync<bool, ProcessInstance>(qb.ToString()!, processInstance, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> UpdateProcessInstanceStatusAndAddHistory(ProcessInstance processInstance)
        {
            var qb = new QueryStringBuilder("/ProcessInstance/UpdateProcessInstanceStatusAndAddHistory");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // Same request shape as UpdateProcessInstance, so the route is the only difference
            // between the two calls.
            var result = await comBase.PutAsync<bool, ProcessInstance>(qb.ToString()!, processInstance, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }


    }
}
