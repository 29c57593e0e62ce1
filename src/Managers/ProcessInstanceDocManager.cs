/*
 * Reads and writes process instance documents through the remote API. Lookups name a document by
 * its pair of process instance and document GUIDs, or list all documents of one process instance,
 * in both cases as query parameters. Single adds post one ProcessInstanceDoc, bulk adds post a
 * ProcessInstanceDocCollection in one request, and updates use PUT, and each write returns the
 * server's bool. Every call builds a fresh ZenvotraComponentApiBase around the shared HttpClient
 * and attaches the current user's JWT when one is available.
 */
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    public class ProcessInstanceDocManager : ManagerBase
    {
        public ProcessInstanceDocManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }

        public async Task<ProcessInstanceDoc> GetProcessInstanceDocByGuids(Guid processInstanceGuid, Guid docGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceDoc/GetProcessInstanceDocByGuids");
            // Both GUIDs are needed to pick one document, so both are added as query parameters,
            // keyed processInstanceGuid and docGuid.
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);
            qb.Add(nameof(docGuid), docGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<ProcessInstanceDoc>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<IEnumerable<ProcessInstanceDoc>> GetDocsByProcessInstance(Guid processInstanceGuid)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceDoc/GetDocsByProcessInstance");
            qb.Add(nameof(processInstanceGuid), processInstanceGuid);

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.GetAsync<IEnumerable<ProcessInstanceDoc>>(qb.ToString()!, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> AddProcessInstanceDoc(ProcessInstanceDoc processInstanceDoc)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceDoc/AddProcessInstanceDoc");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            var result = await comBase.PostAsync<bool, ProcessInstanceDoc>(qb.ToString()!, processInstanceDoc, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> AddProcessInstanceDocs(ProcessInstanceDocCollection processInstanceDocs)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceDoc/AddProcessInstanceDocs");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // The whole collection goes in a single POST, so the server returns one bool for the
            // batch rather than one per document.
            var result = await comBase.PostAsync<bool, ProcessInstanceDocCollection>(qb.ToString()!, processInstanceDocs, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }

        public async Task<bool> UpdateProcessInstanceDoc(ProcessInstanceDoc processInstanceDoc)
        {
            var qb = new QueryStringBuilder("/ProcessInstanceDoc/UpdateProcessInstanceDoc");

            var comBase = new ZenvotraComponentApiBase(HttpClient);
            // Update uses PUT on its own route, with the same ProcessInstanceDoc type as the body.
            var result = await comBase.PutAsync<bool, ProcessInstanceDoc>(qb.ToString()!, processInstanceDoc, UserAuth?.CurrentUser?.JwtToken);
            return result;
        }


    }
}
