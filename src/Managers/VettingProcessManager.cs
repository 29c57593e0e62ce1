/*
 * Reads, creates and updates vetting processes through the remote API. Reads use GET with query
 * parameters, quick creation POSTs the whole VettingProcess as the body, and updates PUT it. Each
 * call goes through a fresh ZenvotraComponentApiBase around the shared HttpClient, with the
 * current user's JWT or null.
 */
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers;

public class VettingProcessManager : ManagerBase
{
    public VettingProcessManager(
        HttpClient httpClient, 
        IAuthenticationService userAuth)
    {
        this.HttpClient = httpClient;
        this.UserAuth = userAuth;
    }

    public async Task<VettingProcess> GetVettingProcessById(int processId)
    {
        var queryString = new QueryStringBuilder("/VettingProcess/GetVettingProcessById");
        // The process is selected by its integer id, passed as the processId query parameter.
        queryString.Add("processId", processId);

        //Call api
        var api = new ZenvotraComponentApiBase(HttpClient);
        var responses = await api.GetAsync<VettingProcess>(
            queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);

        return responses;
    }
    public async Task<VerificationProfileCollection> GetAllVeriforceVerificationProfiles()
    {
        // Takes no parameters, and the verification profile collection is returned as the API
        // sends it.
        var queryString = new QueryStringBuilder("/VettingProcess/GetAllVeriforceVerificationProfiles");

        //Call api
        var api = new ZenvotraComponentApiBase(HttpClient);
        var responses = await api.GetAsync<VerificationProfileCollection>(
            queryString.ToString(), this.UserAuth?.CurrentUser?.JwtToken);

        return responses;
    }
    


    public async Task<VettingProcessQuickCreateResult> VettingProcessQuickCreate(VettingProcess vettingProcess)
    {
        var queryString = new QueryStringBuilder("/VettingProcess/VettingProcessQuickCreate");

        //Call api
        var api = new ZenvotraComponentApiBase(HttpClient);
        // The first type argument is the response type and the second is the body type, so the API
        // answers with a VettingProcessQuickCreateResult rather than the process itself.
        var responses = await api.PostAsync<VettingProcessQuickCreateResult, VettingProcess>(
            queryString.ToString(), vettingProcess, this.UserAuth?.CurrentUser?.JwtToken);

        return responses;
    }
    
    public async Task<bool> UpdateVettingProcess(VettingProcess vettingProcess)
    {
        var queryString = new QueryStringBuilder("/VettingProcess/UpdateVettingProcess");

        //Call api
        var api = new ZenvotraComponentApiBase(HttpClient);
        // The returned bool is whatever the API response body deserializes to.
        var responses = await api.PutAsync<bool, VettingProcess>(
            queryString.ToString(), vettingProcess, this.UserAuth?.CurrentUser?.JwtToken);

        return responses;
    }
}
