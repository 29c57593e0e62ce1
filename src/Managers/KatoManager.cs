/*
 * Wraps the server's /Kato endpoints as typed async calls, keyed by a policy prospect GUID, an
 * invite link GUID or a selected-content GUID. Every method takes the same path. It builds a
 * relative URL with QueryStringBuilder and appends its arguments as query parameters. It then
 * creates a fresh ZenvotraComponentApiBase over the shared HttpClient and awaits a GET or POST
 * whose response is read into the declared model. The JWT is read from the current user at call
 * time, so a login change reaches the next call without rebuilding the manager. When UserAuth or
 * its CurrentUser is null, null is passed as the token.
 */
using ZenvotraApi.Shared.Kato;
using System;
using ZenvotraTools.StringUtilities;
using TorbeLia.Models;
using System.Reflection.Metadata.Ecma335;
using System.Collections.Generic;
using ZenvotraApi.Shared.Content;

namespace TorbeLia.Managers
{
    public class KatoManager : ManagerBase
    {
        /// <summary>
        /// Stores the injected client and authentication service on the inherited members that
        /// every request below reads; neither is checked for null here.
        /// </summary>
        public KatoManager(HttpClient httpClient, Services.Interfaces.IAuthenticationService userAuth)
        {
            HttpClient = httpClient;
            UserAuth = userAuth;
        }
        /// <summary>
        /// Reads the bind-coverage data for one prospect. The next six readers repeat this
        /// single-GUID GET shape, differing only in endpoint path and result model.
        /// </summary>
        public async Task<KatoBindingCoverageModel> BindCoverage(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/BindCoverage");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            // Each call creates its own ZenvotraComponentApiBase; only the HttpClient instance is
            // shared across calls.
            return await req.GetAsync<KatoBindingCoverageModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoCoverageConsiderationsModel> CoverageConsiderations(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/CoverageConsiderations");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoCoverageConsiderationsModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoDCATAnalysisModel> DCATAnalysis(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/DCATAnalysis");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoDCATAnalysisModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoLearnMoreModel> LearnMore(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/LearnMore");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoLearnMoreModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoTableOfContentModel> GetTableOfContent(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/GetTableOfContent");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoTableOfContentModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoQuoteOptionsModel> QuoteOptions(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/QuoteOptions");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoQuoteOptionsModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoRiskManagementModel> RiskManagement(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/RiskManagement");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoRiskManagementModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Despite the name this is a GET, and it returns the same KatoAgentSelectionModel type as
        /// GetForProposalPage; only the endpoint path differs between the two.
        /// </summary>
        public async Task<KatoAgentSelectionModel> GenerateProposal(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/GenerateProposal");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoAgentSelectionModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        public async Task<KatoAgentSelectionModel> GetForProposalPage(Guid policyProspectGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/GetForProposalPage");
            urlBuilder
                .Add("policyProspectGuid", policyProspectGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoAgentSelectionModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Keyed by an invite link GUID rather than a prospect GUID. It adds pageRequested as a
        /// second query parameter so the caller chooses which page to load; no range check on the
        /// int happens here.
        /// </summary>
        public async Task<KatoInsuredModel> GetForInsured(Guid inviteLinkGuid, int pageRequested)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/GetForInsured");
            urlBuilder
                .Add("inviteLinkGuid", inviteLinkGuid)
                .Add("pageRequested", pageRequested)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoInsuredModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Same endpoint family and result type as GetForInsured, but it sends no page parameter.
        /// </summary>
        public async Task<KatoInsuredModel> GetForInsuredSimplified(Guid inviteLinkGuid)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/GetForInsuredSimplified");
            urlBuilder
                .Add("inviteLinkGuid", inviteLinkGuid)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.GetAsync<KatoInsuredModel>(urlBuilder.ToString(), UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// POSTs with katoSelectedContentGuid as the request body and returns the bool read from
        /// the response. The json string travels only as a query parameter, next to the same GUID.
        /// </summary>
        public async Task<bool> UpdateSelectedOptions(Guid katoSelectedContentGuid, string json)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/UpdateSelectedOptions");
            urlBuilder
                .Add("katoSelectedContentGuid", katoSelectedContentGuid)
                .Add("json", json)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PostAsync<bool, Guid>(urlBuilder.ToString(), katoSelectedContentGuid, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Sends the two flags and the content id as query parameters while the body again carries
        /// only the GUID; the response is read as a KatoSaveModel.
        /// </summary>
        public async Task<KatoSaveModel> SaveSelection(Guid katoSelectedContentGuid, bool addToPresentation, bool isTank, int contentId)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/SaveSelection");
            urlBuilder
                .Add("katoSelectedContentGuid", katoSelectedContentGuid)
                .Add("addToPresentation", addToPresentation)
                .Add("isTank", isTank)
                .Add("contentId", contentId)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PostAsync<KatoSaveModel, Guid>(urlBuilder.ToString(), katoSelectedContentGuid, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// The list goes through the builder's Add as the single csoGuids query parameter, and the
        /// POST body is only the selected-content GUID.
        /// </summary>
        public async Task<KatoSaveModel> SaveQuoteSelections(Guid katoSelectedContentGuid, List<Guid> csoGuids)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/SaveQuoteSelections");
            urlBuilder
                .Add("katoSelectedContentGuid", katoSelectedContentGuid)
                .Add("csoGuids", csoGuids)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PostAsync<KatoSaveModel, Guid>(urlBuilder.ToString(), katoSelectedContentGuid, UserAuth?.CurrentUser?.JwtToken);
        }

        /// <summary>
        /// Same request shape as SaveQuoteSelections, aimed at the bind-coverage save endpoint.
        /// </summary>
        public async Task<KatoSaveModel> SaveBindCoverageSelection(Guid katoSelectedContentGuid, List<Guid> csoGuids)
        {
            var urlBuilder = new QueryStringBuilder("/Kato/SaveBindCoverageSelection");
            urlBuilder
                .Add("katoSelectedContentGuid", katoSelectedContentGuid)
                .Add("csoGuids", csoGuids)
                ;

            var req = new ZenvotraComponentApiBase(HttpClient);
            return await req.PostAsync<KatoSaveModel, Guid>(urlBuilder.ToString(), katoSelectedContentGuid, UserAuth?.CurrentUser?.JwtToken);
        }
    }
}
