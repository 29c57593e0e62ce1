/*
 * Sends the user to the relative "login" route as soon as the component initializes. The current
 * path and query are carried along as an encoded returnUrl, unless one is already present or the
 * current page is itself a login or logout page.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Net;
using System.Threading.Tasks;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
    public class RedirectToLoginBase : ZenvotraComponentBase
    {

        protected async override Task OnInitializedAsync()
        {
            NavManager.NavigateTo(GetLoginUrl(), forceLoad: false, replace: false);

            await base.OnInitializedAsync();
        }

        private string GetLoginUrl()
        {
            var uri = new Uri(NavManager.Uri);
            var pathAndQuery = uri.PathAndQuery;

            // If the ReturnUrl is already present, don't set it again.
            if (pathAndQuery.Contains("returnurl", StringComparison.OrdinalIgnoreCase))
            {
                // The existing query is reused unchanged, so a returnUrl is never nested inside
                // another.
                return $"login{uri.Query}";
            }

            var returnUrl = WebUtility.UrlEncode(pathAndQuery);
            // Any path containing "login" or "logout" redirects without a returnUrl, so login
            // never sends the user back to itself.
            if (returnUrl.Contains("login", StringComparison.OrdinalIgnoreCase) || returnUrl.Contains("logout", StringComparison.OrdinalIgnoreCase))
            {
                return $"login";
            }

            return $"login?returnUrl={returnUrl}";
        }
    }
}
