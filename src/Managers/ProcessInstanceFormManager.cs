/*
 * Manages the forms attached to a process instance through the remote API. Three reads fetch
 * either a single form by its GUID or the forms of one process instance, with the two list reads
 * calling different routes. Writes add forms bundled with the process instance GUID, add scores in
 * bulk from just that GUID, or remove forms by sending a GUID list and the process GUID as query
 * parameters on a DELETE. Each call sends the current user's JWT and returns what the server
 * returns.
 */
using ZenvotraApi.Shared.Coverage;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class ProcessInstanceFormManager : ManagerBase
    {
        public ProcessInstanceFormManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<ProcessInstanceForm> GetProcessInstanceFormByGuid(Guid processInstanceFormGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceForm/GetProcessInstanceFormByGuid");
            qb.Add(nameof(processInstanceFormGuid), processInstanceFormGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<ProcessInstanceForm>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<ProcessInstanceForm>> GetFormsForProcess(Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceForm/GetFormsForProcess");
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessInstanceForm>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<ProcessInstanceForm>> GetProcessInstanceFormsWithIssuesFetched(Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceForm/GetProcessInstanceFormsWithIssuesFetched");
            // Takes the same GUID as GetFormsForProcess but calls a separate route, so the caller
            // chooses the server action by choosing the method.
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessInstanceForm>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> AddFormsToProcessInstance(List<Form> formsFound, Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceForm/AddFormsToProcessInstance");

            // PostAsync takes a single body, so the form list and the process instance GUID are
            // packed into one ProcessInstanceFormsToAdd object before the call.
            var formsToAdd = new ProcessInstanceFormsToAdd()
            {
                FormsFound = formsFound,
                ProcessInstanceGuid = processInstanceGuid
            };
            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.PostAsync<bool, ProcessInstanceFormsToAdd>(qb.ToString()!, formsToAdd, UserAuth?.CurrentUser?.JwtToken);
            return result;
        } 

        public async Task<bool> BulkAddScores(Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceForm/BulkAddScores");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // The body here is the bare GUID, typed as Guid in PostAsync, with no wrapper object
            // and no query parameters.
            var result = await comBase.PostAsync<bool, Guid>(qb.ToString()!, processInstanceGuid, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> RemoveFormsFromProcessInstance(List<Guid> formGuids, Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceForm/RemoveFormsFromProcessInstance");
            // The DELETE carries no body, so the whole list of form GUIDs is handed to
            // QueryStringBuilder under the key formGuids, and QueryStringBuilder decides how a
            // list is written into the query string.
            qb.Add(nameof(formGuids), formGuids);
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // DeleteAsync gets only the route and the token, and the bool it returns is passed
            // straight back.
            var result = await comBase.DeleteAsync<bool>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }


    }
}
