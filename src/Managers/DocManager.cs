/*
 * Wraps the Doc endpoints of the remote API. Lookups return a single DocModel by guid, by source
 * and file name, or as an agency logo. Other calls list all docs for a source, look up a file
 * path, download a file, or generate a quote document. Three POST operations upload, archive or
 * rename a DocModel. Each call builds a new ZenvotraComponentApiBase on the injected HttpClient
 * and passes the current user's JWT, or null when UserAuth or its CurrentUser is null.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.Helpers;
using ZenvotraApi.Shared.Doc;

namespace TorbeLia.Managers
{
    public class DocManager : ManagerBase
    {
        public DocManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        public async Task<DocModel?> GetDocAsync(Guid docGuid)
        {
            var uri = new QueryStringBuilder("/Doc/GetDocAsync")
                .Add("docGuid", docGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DocModel?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Looks a document up by the pair of source guid and file name; both go in the query
        /// string, so names with special characters rely on QueryStringBuilder's escaping.
        /// </summary>
        public async Task<DocModel?> GetDocBySourceAndName(Guid sourceGuid, string fileName)
        {
            var uri = new QueryStringBuilder("/Doc/GetDocBySourceAndName")
                .Add("fileName", fileName)
                .Add("sourceGuid", sourceGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DocModel?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<DocModel?> GetAgencyLogoAsync(Guid agencyGuid)
        {
            var uri = new QueryStringBuilder("/Doc/GetAgencyLogoAsync")
                .Add("agencyGuid", agencyGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DocModel?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Generation is triggered by a GET keyed only by the invoice guid and answered with a
        /// nullable DocModel.
        /// </summary>
        public async Task<DocModel?> GenerateFederatedQuoteDoc(Guid invoiceGuid)
        {
            var uri = new QueryStringBuilder("/Doc/GenerateFederatedQuoteDoc")
                .Add("invoiceGuid", invoiceGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DocModel?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// The result is a nullable IEnumerable, so callers must handle null as well as an empty
        /// sequence.
        /// </summary>
        public async Task<IEnumerable<DocModel>?> GetAllDocsBySourceGuid(Guid sourceGuid)
        {
            var uri = new QueryStringBuilder("/Doc/GetAllDocsBySourceGuid")
                .Add("sourceGuid", sourceGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<IEnumerable<DocModel>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Takes the same source and name pair as GetDocBySourceAndName but returns a
        /// FilePathResult instead of a DocModel.
        /// </summary>
        public async Task<FilePathResult?> GetFullFilePathBySourceAndName(Guid sourceGuid, string fileName)
        {
            var uri = new QueryStringBuilder("/Doc/GetFullFilePathBySourceAndName")
                .Add("sourceGuid", sourceGuid)
                .Add("fileName", fileName);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<FilePathResult?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// The path is sent as a query parameter of a GET, and the file comes back inside a
        /// FileContentModel that GetAsync deserializes from a single response.
        /// </summary>
        public async Task<FileContentModel?> DownloadFile(string path)
        {
            var uri = new QueryStringBuilder("/Doc/DownloadFile")
                .Add("path", path);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<FileContentModel?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Upload, archive and rename share one pattern: the DocModel is posted as the body, and
        /// the response deserializes as a nullable DocModel.
        /// </summary>
        public async Task<DocModel?> UploadDoc(DocModel docModel) 
        {
            var uri = new QueryStringBuilder("/Doc/UploadDoc");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocModel?, DocModel>(uri.ToString(), docModel, UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<DocModel?> ArchiveDoc(DocModel docModel)
        {
            var uri = new QueryStringBuilder("/Doc/ArchiveDoc");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocModel?, DocModel>(uri.ToString(), docModel, UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<DocModel?> RenameDoc(DocModel docModel)
        {
            var uri = new QueryStringBuilder("/Doc/RenameDoc");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocModel?, DocModel>(uri.ToString(), docModel, UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
