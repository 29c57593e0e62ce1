/*
 * Declares the contract for signing users in by password or by token and invite link, changing
 * passwords, refreshing the JWT and signing out. Callers pass the HttpClient and an
 * IErrorComponent into each network call instead of the service holding them. Resulting state is
 * exposed through CurrentUser, ErrorMessage and RetryAfter.
 */
using System;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using ZenvotraApi.Shared.ApiClientBase;
using ZenvotraApi.Shared.Auth;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;
using TorbeLia.Helpers;

namespace TorbeLia.Services.Interfaces;

public interface IAuthenticationService
{
    string ErrorMessage { get; }
    int RetryAfter { get; }
    ApplicationUser CurrentUser { get; }

    Task Initialize();

    Task Login(
        System.Net.Http.HttpClient httpClient,
        string email,
        string password,
        bool rememberMe,
        int accountTypeId,
        TorbeLia.Helpers.WebsiteEnum sourceWebsite,
        IErrorComponent errorComponent);
    
    /// <summary>
    /// Reports its outcome as a success flag paired with an error message.
    /// </summary>
    Task<(bool changed, string errorMessage)> ChangePassword(
        System.Net.Http.HttpClient httpClient,
        ApplicationUserChangePasswordRequest passwordChange,
        string authBearerToken,
        IErrorComponent errorComponent);

    Task RefreshJwt(System.Net.Http.HttpClient httpClient, IErrorComponent errorComponent);

    Task Logout();

    Task TokenLogin(System.Net.Http.HttpClient httpClient, Guid tokenGuid, Guid inviteLinkGuid,
        IErrorComponent errorComponent);
}
