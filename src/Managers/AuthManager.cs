using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvotraApi;
using ZenvotraApi.Shared.Auth;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;
using ZenvotraTools.StringUtilities;

namespace TorbeLia.Managers
{
    /// <summary>
    /// A manager class for handling authentication and authorization API requests.
    /// </summary>
    public class AuthManager : ManagerBase
    {
        #region Class FULL Constructors ... region

        /// <summary>
        /// Initializes a new instance of the AuthManager class.
        /// </summary>
        /// <param name="httpClient">The HttpClient to use for API requests.</param>
        /// <param name="userAuth">The authentication service to use for API requests.</param>
        public AuthManager(HttpClient httpClient, IAuthenticationService userAuth)
        {
            this.HttpClient = httpClient;
            this.UserAuth = userAuth;
        }
        #endregion ********************************** END -- Class "FULL Constructors" region

        /// <summary>
        /// Changes the password for a user.
        /// </summary>
        /// <param name="passwordChange">The password change request.</param>
        /// <returns>A tuple containing a boolean indicating success or failure and a string containing a message.</returns>
        public async Task<(bool, string)> ChangePassword(ApplicationUserChangePasswordRequest passwordChange)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Authentication/ChangePassword");

            // The token is taken from the current user, so this only authorises when someone is
            // already signed in.
            var result = await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<ResultModel, ApplicationUserChangePasswordRequest> (url: url.ToString(), editModel: passwordChange, authToken: this.UserAuth?.CurrentUser?.JwtToken);

            // Only Success and Message are passed back; any other ResultModel content is dropped.
            return (result.Success, result.Message);
        }

        /// <summary>
        /// Logs a user in with a email and password.
        /// </summary>
        /// <param name="email">The User Name.</param>
        /// <param name="password">The password.</param>
        /// <param name="rememberMe">A flag to indicate if the user's session should be remembered.</param>
        /// <param name="accountTypeId">The ID of the account type.</param>
        /// <returns>The ApplicationUser returned by the login request.</returns>
        public async Task<ApplicationUser> Login(string email, string password, bool rememberMe, int accountTypeId)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Authentication/Login");

            // PasswordHash receives the password exactly as the caller gave it; this method does
            // not transform it.
            LoginModel loginModel = new LoginModel()
                {
                    Email = email,
                    PasswordHash = password,
                    RememberMe = rememberMe,
                    AccountTypeId = accountTypeId
                };

            // Sent without a user token, since this call runs before anyone is signed in; the
            // returned ApplicationUser is what the caller keeps.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<ApplicationUser, LoginModel>(url: url.ToString(), editModel: loginModel);
        }


        /// <summary>
        /// Logs a user in with a token.
        /// </summary>
        /// <param name="tokenGuid">The token GUID.</param>
        /// <param name="inviteLinkGuid">The invite link GUID.</param>
        /// <returns>The ApplicationUser returned by the token login request.</returns>
        public async Task<ApplicationUser> TokenLogin(Guid tokenGuid, Guid inviteLinkGuid)
        {
            QueryStringBuilder url = new QueryStringBuilder("/Authentication/TokenLogin");
            
            // The body carries both guids together; no user JWT is attached to this request.
            TokenLoginModel tokenLoginModel = new TokenLoginModel()
                {
                    TokenGuid = tokenGuid,
                    InviteLinkGuid = inviteLinkGuid
                };
            
            // Anonymous post, like Login; the result is the ApplicationUser for the token.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<ApplicationUser, TokenLoginModel>(url: url.ToString(), editModel: tokenLoginModel);
        }

        /// <summary>
        /// Refreshes the JWT token for a user.
        /// </summary>
        /// <param name="email">The user's email (UserName).</param>
        /// <param name="jwtToken">The current JWT token.</param>
        /// <param name="accountTypeId">The ID of the account type.</param>
        /// <returns>The ApplicationUser returned by the refresh request.</returns>
        public async Task<ApplicationUser> RefreshJwt(string email, string jwtToken, int accountTypeId)
        {
            // The current JWT travels in the body as a field, not as the auth header.
            ApplicationUserRefreshJwtRequest applicationUserRefreshJwtRequest = new ApplicationUserRefreshJwtRequest()
                {
                    UserName = email,
                    JwtToken = jwtToken,
                    AccountTypeId = accountTypeId
                };

            // This route is under /Authorization, whereas the calls above use /Authentication.
            QueryStringBuilder url = new QueryStringBuilder("/Authorization/RefreshJwt");

            // Posted without an auth token; the JWT to refresh is inside the request body.
            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<ApplicationUser, ApplicationUserRefreshJwtRequest>(url: url.ToString(), editModel: applicationUserRefreshJwtRequest);
        }


        /// <summary>
        /// Handles the sign-up request for a user.
        /// </summary>
        /// <param name="signUpModel">The sign-up model containing the user's information.</param>
        /// <returns>A boolean indicating whether the sign-up request was successful.</returns>
        public async Task<bool> SignUpRequest(SignUpModel signUpModel)
        {
            // Also under /Authorization and posted with no token, so it works for someone without
            // an account.
            QueryStringBuilder url = new QueryStringBuilder("/Authorization/SignUpRequest");

            return await new ZenvotraComponentApiBase(httpClient: this.HttpClient).PostAsync<bool, SignUpModel>(url: url.ToString(), editModel: signUpModel);
        }

    }
}
