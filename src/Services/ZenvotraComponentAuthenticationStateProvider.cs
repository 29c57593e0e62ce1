/*
 * Builds authentication state from a user saved in localStorage and pushes sign-in and sign-out
 * changes to Blazor. GetAuthenticationStateAsync reads 'userjson' and returns an anonymous
 * principal when the entry is missing, unparsable or has no unexpired JWT. Otherwise it sets the
 * shared HttpClient's bearer header and builds a principal from the saved claims. The Mark methods
 * notify subscribers from the user given, without touching storage or the HttpClient.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Newtonsoft.Json;
using ZenvotraApi.Shared.Auth;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Services
{
    public class ZenvotraComponentAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly HttpClient _httpClient;
        private readonly ILocalStorageService _localStorage;

        /// <summary>
        /// This identity has no authentication type, so IsAuthenticated is false for it.
        /// </summary>
        private readonly ClaimsPrincipal _anonymous = new(new ClaimsIdentity());

        public ZenvotraComponentAuthenticationStateProvider(HttpClient httpClient, ILocalStorageService localStorage)
        {
            _httpClient = httpClient;
            _localStorage = localStorage;
        }
        
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            // The stored entry decodes to a string that is itself the user's JSON, hence two
            // decoding steps. This read sits outside the try, so its errors propagate.
            string userJson = await _localStorage.GetJsonItem<string>("userjson");
            try
            {
                ApplicationUser user;
                if (!string.IsNullOrWhiteSpace(userJson))
                 {
                      user = JsonConvert.DeserializeObject<ApplicationUser>(userJson)!;
                 }
                 else
                 {
                     user = new ApplicationUser();
                 }

                if (string.IsNullOrWhiteSpace(user.JwtToken) || user.JwtTokenExpiration <= DateTime.UtcNow)
                {
                    return new AuthenticationState(_anonymous); 
                }

                // Set on the shared HttpClient, so every later request through it carries the
                // token until the header changes.
                _httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("bearer", user.JwtToken);
                
                // A non-empty authentication type makes this identity count as authenticated.
                var identity = new ClaimsIdentity(GetClaimsFromSavedUser(user), "jwt");
                return new AuthenticationState(new ClaimsPrincipal(identity));
            }
            catch (Exception)
            {
                return new AuthenticationState(_anonymous);
            }
        }
        public void MarkUserAsAuthenticated(ApplicationUser user)
        {
            var identity = new ClaimsIdentity(GetClaimsFromSavedUser(user), "jwt");
            var currentUser = new ClaimsPrincipal(identity);
            
            var authState = Task.FromResult(new AuthenticationState(currentUser));
            NotifyAuthenticationStateChanged(authState);
        }

        public void MarkUserAsLoggedOut()
        {
            var authState = Task.FromResult(new AuthenticationState(_anonymous));
            NotifyAuthenticationStateChanged(authState);
        }
        
        private IEnumerable<Claim> GetClaimsFromSavedUser(ApplicationUser user)
        {
            List<Claim> claims = new List<Claim>();

            // Claims must be non-null. A null list throws here, which GetAuthenticationStateAsync
            // turns into anonymous but MarkUserAsAuthenticated does not catch.
            foreach (var claim in user.Claims!)
            {
                claims.Add(claim.ToClaim());
            }
            claims.Add(new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/expiration",user.JwtTokenExpiration.ToString()));
            
            return claims;
        }
    }
}
