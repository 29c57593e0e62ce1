/*
 * Gives client-side access to the DocInfo endpoints: listing documents by source, reading the
 * store path and the sales and marketing tree, adding, renaming and deleting entries, and
 * generating PDFs and bid summaries. The lookups and GenerateBidSummary use GET with their inputs
 * in the query string. The other calls POST a body, which is a DocInfo in every case except
 * CreatePdfFromHtml. Every method builds a new ZenvotraComponentApiBase over the shared HttpClient
 * and sends the current user's JWT, read at call time.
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

namespace TorbeLia.Managers
{
    public class DocInfoManager : ManagerBase
    {
        public DocInfoManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            this.UserAuth = userAuth;
        }

        public async Task<List<DocInfo>?> GetDocInfoByGuid(Guid sourceGuid)
        {
            var uri = new QueryStringBuilder("/DocInfo/GetDocInfoByGuid")
                .Add("sourceGuid", sourceGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<List<DocInfo>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Returns only a bool, so callers learn success or failure but get no updated DocInfo
        /// back; compare RenameDocAsync, which returns one.
        /// </summary>
        public async Task<bool> AddDocToFileSystem(DocInfo docInfo)
        {
            var uri = new QueryStringBuilder("/DocInfo/AddDocToFileSystem");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<bool, DocInfo>(uri.ToString(), docInfo, UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<DocInfo?> GetDocStorePath()
        {
            var uri = new QueryStringBuilder("/DocInfo/GetDocStorePath");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DocInfo>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<List<DocInfo>?> GetSalesAndMarketingFoldersAndDocs()
        {
            var uri = new QueryStringBuilder("/DocInfo/GetSalesAndMarketingFoldersAndDocs");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<List<DocInfo>?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Has the same body and result shape as AddDocToFileSystem; on this side the only
        /// difference between the two is the route the caller picks.
        /// </summary>
        public async Task<bool> AddStreamToFilesystem(DocInfo docInfo)
        {
            var uri = new QueryStringBuilder("/DocInfo/AddStreamToFilesystem");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<bool, DocInfo>(uri.ToString(), docInfo, UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<DocInfo?> RenameDocAsync(DocInfo docInfo)
        {
            var uri = new QueryStringBuilder("/DocInfo/RenameDocAsync");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocInfo, DocInfo>(uri.ToString(), docInfo, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Deletion is a POST that carries the whole DocInfo rather than an id alone, and the
        /// response is deserialized as a DocInfo as well.
        /// </summary>
        public async Task<DocInfo?> DeleteDocAsync(DocInfo docInfo)
        {
            var uri = new QueryStringBuilder("/DocInfo/DeleteDocAsync");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocInfo, DocInfo>(uri.ToString(), docInfo, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Only fileName goes in the query string while the HTML string is the body; the response
        /// deserializes as a nullable DocInfo.
        /// </summary>
        public async Task<DocInfo?> CreatePdfFromHtml(string fileName, string bodyHtml)
        {
            var uri = new QueryStringBuilder("/DocInfo/CreatePdfFromHtml")
                .Add("fileName", fileName);

            // the HTML goes in the body: in the query string it would outgrow the address length limits
            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocInfo?, string>(uri.ToString(), bodyHtml, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Takes a whole DocInfo instead of a file name and an HTML string, so nothing goes in the
        /// query string.
        /// </summary>
        public async Task<DocInfo?> CreatePdfFromHtmlAndSave(DocInfo docInfo)
        {
            var uri = new QueryStringBuilder("/DocInfo/CreatePdfFromHtmlAndSave");

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.PostAsync<DocInfo, DocInfo>(uri.ToString(), docInfo, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// All six inputs, including the two decimal prices and the insured name, go in the query
        /// string of a GET, so how the decimals and text are formatted and escaped is left to
        /// QueryStringBuilder.
        /// </summary>
        public async Task<DocInfo?> GenerateBidSummary(Guid agentGuid, Guid flexResponseGuid, decimal highestPrice, decimal lowestPrice, string insuredName, Guid warrantyModuleSetGuid)
        {
            var uri = new QueryStringBuilder("/DocInfo/GenerateBidSummary")
                .Add("agentGuid", agentGuid)
                .Add("flexResponseGuid", flexResponseGuid)
                .Add("highestPrice", highestPrice)
                .Add("lowestPrice", lowestPrice)
                .Add("insuredName", insuredName)
                .Add("warrantyModuleSetGuid", warrantyModuleSetGuid);

            var api = new ZenvotraComponentApiBase(HttpClient);
            return await api.GetAsync<DocInfo?>(uri.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
