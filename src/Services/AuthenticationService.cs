/*
 * Keeps the signed-in user for the app in memory, in browser local storage under "userjson" and in
 * the Blazor authentication state, so these three stay in step. Login, token login and JWT refresh
 * post to the API, attach role claims, then persist the user through
 * SetLocalStorageAndAuthStateUser. Initialize restores the user from storage on start and logs out
 * when it is missing, unreadable or expired. Logout clears storage and auth state and navigates to
 * a login URL built from the current page. The injected AuthenticationStateProvider must be a
 * ZenvotraComponentAuthenticationStateProvider, since both Logout and the persist step cast to it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;
using ZenvotraApi.Shared.Auth;
using TorbeLia.Helpers;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly NavigationManager _navigationManager;
        private readonly ILocalStorageService _localStorageService;
        private readonly AuthenticationStateProvider _authStateProvider;

        /// <summary>
        /// Starts at DateTimeOffset.MinValue, so the first Logout always passes the one-second
        /// debounce check.
        /// </summary>
        private DateTimeOffset _logoutLastCalled;

        public string ErrorMessage { get { return ""; } }

        public int RetryAfter { get { return 60; } }

        public ApplicationUser CurrentUser { get; private set; } = new ApplicationUser();

        public AuthenticationService(
            NavigationManager navigationManager,
            ILocalStorageService localStorageService,
            AuthenticationStateProvider authStateProvider)
        {
            _navigationManager = navigationManager;
            _localStorageService = localStorageService;
            _authStateProvider = authStateProvider;
        }

        public async Task Initialize()
        {
            try
            {
                // get user from local storage
                var userString = await _localStorageService.GetJsonItem<string>("userjson");
                CurrentUser = !string.IsNullOrWhiteSpace(userString)
                    ? JsonConvert.DeserializeObject<ApplicationUser>(userString)
                    : new ApplicationUser();
                // A stored user whose token expiry is now or earlier is treated as signed out,
                // which clears the stale entry and redirects to login.
                if (CurrentUser == null || CurrentUser.JwtTokenExpiration <= DateTimeOffset.UtcNow)
                {
                    await Logout();
                }
            }
            catch (Exception)
            {
                await Logout();
            }
        }
        public async Task<(bool, string)> ChangePassword(HttpClient httpClient, ApplicationUserChangePasswordRequest passwordChange, string authBearerToken, IErrorComponent error)
        {
            var qsb = new QueryStringBuilder("/Authentication/ChangePassword");
            var zenvotraComponentApiBase = new ZenvotraComponentApiBase(httpClient);
            ResultModel result = await zenvotraComponentApiBase.PostAsync<ResultModel, ApplicationUserChangePasswordRequest>(qsb.ToString(), passwordChange, authBearerToken, null);
            // A null response gives (false, null), so callers get a failure flag even when the API
            // returned nothing.
            return (result?.Success ?? false, result?.Message);
        }

        public async Task Login(HttpClient httpClient, string email, string password, bool rememberMe, int accountTypeId, WebsiteEnum sourceWebsite, IErrorComponent errorComponent)
        {
            var qsb = new QueryStringBuilder("/Authentication/Login");

            var loginModel = new LoginModel();
            loginModel.Email = email;
            // The plain password is sent in the PasswordHash field as received.
            loginModel.PasswordHash = password;
            loginModel.RememberMe = rememberMe;
            loginModel.AccountTypeId = accountTypeId;
            
            // The site is sent as the enum member name, for example the text of the member rather
            // than its number.
            loginModel.SourceSite= System.Enum.GetName(typeof(WebsiteEnum), sourceWebsite);
            var zenvotraComponentApiBase = new ZenvotraComponentApiBase(httpClient);
            CurrentUser = await zenvotraComponentApiBase.PostAsync<ApplicationUser, LoginModel>(qsb.ToString(), loginModel, null, null);

            // Success is judged by a returned JWT; without one, nothing is audited, stored or
            // marked authenticated.
            if (CurrentUser != null && CurrentUser.JwtToken != null)
            {
                // Each account type id adds its own role claims: 10 adds two roles, 2, 1 and 5 add
                // one each, and any other id adds none.
                if (accountTypeId == 10)
                {
                    var claim = new System.Security.Claims.Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "EvaluatorUser");
                    CurrentUser.Claims.Add(ApplicationClaim.FromClaim(claim));
                    var claim2 = new System.Security.Claims.Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "Can Remove Processes");
                    CurrentUser.Claims.Add(ApplicationClaim.FromClaim(claim2));
                }
                else if (accountTypeId == 2) // Agent
                {
                    var claim = new System.Security.Claims.Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "Agent");
                    CurrentUser.Claims.Add(ApplicationClaim.FromClaim(claim));
                }
                else if (accountTypeId == 1) // Employee
                {
                    var claim = new System.Security.Claims.Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "Employee");
                    CurrentUser.Claims.Add(ApplicationClaim.FromClaim(claim));
                }
                else if (accountTypeId == 5) // Insured
                {
                    var claim = new System.Security.Claims.Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "Insured");
                    CurrentUser.Claims.Add(ApplicationClaim.FromClaim(claim));
                }

                qsb = new QueryStringBuilder("/Account/CreateAccountLoginAudit");

                ZenvotraApi.Shared.AccountLoginAudit audit = new ZenvotraApi.Shared.AccountLoginAudit()
                {
                    AccountGuid = CurrentUser.AccountGuid,
                    AttemptDateTimeZoned = DateTime.UtcNow,
                    Source = System.Enum.GetName(typeof(WebsiteEnum), sourceWebsite),
                    UserName = email,
                    WasSuccess = true,
                    IP = null
                };

                // The audit post runs before the user is persisted, so a failing audit call stops
                // the login from being stored.
                await zenvotraComponentApiBase.PostAsync<bool, ZenvotraApi.Shared.AccountLoginAudit>(qsb.ToString(), audit, null, null);
                await SetLocalStorageAndAuthStateUser();
            }
        }

        public async Task TokenLogin(HttpClient httpClient, System.Guid tokenGuid, System.Guid inviteLinkGuid, IErrorComponent errorComponent)
        {
            var qsb = new QueryStringBuilder("/Authentication/TokenLogin");

            TokenLoginModel loginModel = new TokenLoginModel();
            loginModel.TokenGuid = tokenGuid;
            loginModel.InviteLinkGuid = inviteLinkGuid;

            var zenvotraComponentApiBase = new ZenvotraComponentApiBase(httpClient);
            CurrentUser = await zenvotraComponentApiBase.PostAsync<ApplicationUser, TokenLoginModel>(qsb.ToString(), loginModel, null, null);

            // Token login counts as successful when the returned user has an email, and such users
            // always get the AssessedUser role.
            if (CurrentUser != null && CurrentUser.Email != null)
            {
                var claim = new System.Security.Claims.Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "AssessedUser");
                CurrentUser.Claims.Add(ApplicationClaim.FromClaim(claim));
                await SetLocalStorageAndAuthStateUser();
            }
        }

        public async Task RefreshJwt(HttpClient httpClient, IErrorComponent errorComponent)
        {
            // With no signed-in email there is nothing to refresh, so the call returns without
            // contacting the API.
            if (CurrentUser == null || string.IsNullOrWhiteSpace(CurrentUser.Email))
                return;

            ApplicationUserRefreshJwtRequest request = new ApplicationUserRefreshJwtRequest()
            {
                UserName = CurrentUser.Email,
                JwtToken = CurrentUser.JwtToken,
                AccountTypeId = CurrentUser.AccountTypeId,
            };

            var qsb = new QueryStringBuilder("/Authorization/RefreshJwt");

            var zenvotraComponentApiBase = new ZenvotraComponentApiBase(httpClient);

            var refreshedUser = await zenvotraComponentApiBase.PostAsync<ApplicationUser, ApplicationUserRefreshJwtRequest>(qsb.ToString(), request, null, null);
            // a failed refresh keeps the signed-in user as it is
            if (refreshedUser?.JwtToken == null)
                return;

            // the role claims added at login stay with the refreshed user
            refreshedUser.Claims.AddRange(CurrentUser.Claims.Where(c => !refreshedUser.Claims.Any(r => r.Type == c.Type && r.Value == c.Value)));
            // The refreshed user replaces the current one only after the claim merge, so a role
            // claim such as Agent that the server did not return is kept.
            CurrentUser = refreshedUser;

            await SetLocalStorageAndAuthStateUser();
        }

        public async Task Logout()
        {
            // Several failing components may call Logout together; only the first call within each
            // second acts. For example, calls 0.3 s and 0.8 s after an accepted one are skipped,
            // while one 1.2 s after it runs.
            var now = DateTimeOffset.UtcNow;
            // multiple components and requests can fail at once and call logout.
            // add debouncing 1sec to ensure we do not call logout twice in a row
            if (now > _logoutLastCalled.AddSeconds(1))
            {
                // get login url before we set user to null messing it up
                var url = GetLoginUrl();
                _logoutLastCalled = now;
                CurrentUser = null;
                await _localStorageService.RemoveItem("userjson");
                ((ZenvotraComponentAuthenticationStateProvider)_authStateProvider).MarkUserAsLoggedOut();
                _navigationManager.NavigateTo(url);
            }
        }
        /// <summary>
        /// Builds a relative login URL that carries the current page as returnUrl. For
        /// "/survey?id=5" the path is encoded to "%2Fsurvey%3Fid%3D5", giving
        /// "login?returnUrl=%2Fsurvey%3Fid%3D5".
        /// </summary>
        private string GetLoginUrl()
        {
            var curUrl = new System.Uri(_navigationManager.Uri); // check for existing returnUrl
            var curPathAndQuery = curUrl.PathAndQuery;
            // An existing returnUrl is kept by reusing the current query string, which already
            // starts with "?".
            if (curPathAndQuery.Contains("returnurl", StringComparison.OrdinalIgnoreCase))
            {
                // already a returnUrl in url, returned url retained
                return "login" + curUrl.Query;
            }
            var curPathEncoded = System.Net.WebUtility.UrlEncode(curPathAndQuery);
            // No return URL is added when already on a login or logout page, to avoid sending the
            // user back to those pages after signing in.
            if (!curPathEncoded.Contains("login", StringComparison.OrdinalIgnoreCase) && !curPathEncoded.Contains("logout", StringComparison.OrdinalIgnoreCase))
            {
                return "login?returnUrl=" + curPathEncoded;
            }
            else
            {
                // already on login path or time out page. do not assign return url.
                return "login";
            }
        }

        private async Task SetLocalStorageAndAuthStateUser()
        {
            // The whole user, including the added role claims, is serialized so Initialize can
            // restore those claims later.
            var userString = JsonConvert.SerializeObject(CurrentUser);
            await _localStorageService.SetJsonItem<string>("userjson", userString);

            ((ZenvotraComponentAuthenticationStateProvider)_authStateProvider).MarkUserAsAuthenticated(CurrentUser);
        }
    }
}
