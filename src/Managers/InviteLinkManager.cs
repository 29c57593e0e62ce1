/*
 * Manages invite links through the remote API: it fetches one by Guid, creates one, sets a
 * password through one, and fetches one with the GetKatoBindCoverageWarrantyFromFlex call, which
 * takes a second Guid. Creating a link and setting a password POST a model and read back a typed
 * reply, while the lookups use GET with query parameters. Each call wraps the shared HttpClient in
 * a new ZenvotraComponentApiBase and attaches the current user's JWT.
 */
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using System.Net.Http.Json;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.Security;

namespace TorbeLia.Managers;

public class InviteLinkManager : ManagerBase
{
    public InviteLinkManager(HttpClient httpClient, IAuthenticationService userAuth)
    {
        HttpClient = httpClient;
        UserAuth = userAuth;
    }

    public async Task<InviteLink?> GetInviteLink(Guid inviteLinkGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/InviteLink/GetInviteLink");
        queryStringBuilder.Add(nameof(inviteLinkGuid), inviteLinkGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<InviteLink>(queryString, UserAuth?.CurrentUser?.JwtToken);
        return result;
    }
    
    public async Task<InviteLink?> CreateNewInviteLink(InviteLink linkModel)
    {
        var queryStringBuilder = new QueryStringBuilder($"/InviteLink/CreateNewInviteLink");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // Both the body and the reply are InviteLink, and the returned instance comes from the
        // server's response, not from the model passed in.
        var result = await api.PostAsync<InviteLink, InviteLink>(queryString, linkModel, UserAuth?.CurrentUser?.JwtToken);
        return result;
    }

    public async Task<InviteLinkPasswordUpdate?> SetPassword(PasswordResetModel passwordResetModel)
    {
        var queryStringBuilder = new QueryStringBuilder($"/InviteLink/SetPassword");
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        // The reply type differs from the body: a PasswordResetModel goes out and an
        // InviteLinkPasswordUpdate comes back.
        var result = await api.PostAsync<InviteLinkPasswordUpdate, PasswordResetModel>(queryString, passwordResetModel, UserAuth?.CurrentUser?.JwtToken);
        return result;
    }
    
    public async Task<InviteLink?> GetKatoBindCoverageWarrantyFromFlex(Guid inviteLinkGuid, Guid warrantyModuleSetGuid)
    {
        var queryStringBuilder = new QueryStringBuilder($"/InviteLink/GetKatoBindCoverageWarrantyFromFlex");
        queryStringBuilder.Add(nameof(inviteLinkGuid), inviteLinkGuid);
        // Both Guids are sent as query parameters, keyed inviteLinkGuid and warrantyModuleSetGuid
        // by nameof.
        queryStringBuilder.Add(nameof(warrantyModuleSetGuid), warrantyModuleSetGuid);
        var queryString = queryStringBuilder.ToString();
        
        var api = new ZenvotraComponentApiBase(HttpClient);
        var result = await api.GetAsync<InviteLink>(queryString, UserAuth?.CurrentUser?.JwtToken);
        return result;
    }
}
