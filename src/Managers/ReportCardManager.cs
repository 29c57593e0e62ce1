/*
 * Wraps the report card endpoints of the remote API. Each method builds a relative URL with its
 * query parameters, wraps the injected HttpClient in a ZenvotraComponentApiBase and issues a GET.
 * It passes the signed-in user's JWT, or null when there is no user or authentication service.
 */
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class ReportCardManager : ManagerBase
{
    public ReportCardManager(
        HttpClient httpClient, 
        IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }

    public async Task<ReportCardViewModelCollection> BuildReportCard(
        Guid processInstanceGuid)
    {
        var queryString = new QueryStringBuilder("/ReportCard/BuildReportCard");
        queryString.Add("processInstanceGuid", processInstanceGuid);
        var api = new ZenvotraComponentApiBase(HttpClient);
        var responses = await api.GetAsync<ReportCardViewModelCollection>(queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        return responses;
    }

    public async Task<ReportCardDetailsViewModel> BuildReportCardDetails(
        Guid processInstanceGuid, bool passed, int profiledId)
    {
        // The query keys are sent as name=value pairs, so they must match the server action's
        // parameter names exactly.
        var queryString = new QueryStringBuilder("/ReportCard/BuildReportCardDetails");
        queryString.Add("processInstanceGuid", processInstanceGuid);
        queryString.Add("passed", passed);
        queryString.Add("profiledId", profiledId);
        var api = new ZenvotraComponentApiBase(HttpClient);
        var responses = await api.GetAsync<ReportCardDetailsViewModel>(
            queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);
        return responses;
    }
}
