/*
 * Meets the authenticated requirement for anonymous routes, or for a signed-in account whose token
 * has not expired. In every other case the requirement stays unmet, so authorization fails unless
 * another handler meets it. An expired token also triggers Logout before returning.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TorbeLia.PolicyAuth.Requirements;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.PolicyAuth.Handlers;

public class DefaultAuthHandler : AuthorizationHandler<AuthenticatedRequirement>
{
    private readonly IAuthenticationService _authenticationService;
    private NavigationManager _NavManager { get; set; }
    /// <summary>
    /// Matched against AbsolutePath exactly, ignoring case. '/login' and '/Login?next=1' match
    /// because the query is not in AbsolutePath, but '/' and '/Login/' do not.
    /// </summary>
    private string[] AnonymousRoutes = new[] { "/Index", "/Login" };
    
    public DefaultAuthHandler(IAuthenticationService authenticationService, NavigationManager navManager)
    {
        _authenticationService = authenticationService;
        _NavManager = navManager;
    }

    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context,
        AuthenticatedRequirement requirement)
    {
        Uri uri = new Uri(_NavManager.Uri);

        bool isAnonymous = AnonymousRoutes.Any(route => uri.AbsolutePath.Equals(route, StringComparison.OrdinalIgnoreCase));

        if (isAnonymous)
        {
            context.Succeed(requirement);
            await Task.CompletedTask;
            return;
        }
        
        Guid acctGuid = _authenticationService?.CurrentUser?.AccountGuid ?? Guid.Empty;
        
        if (acctGuid == Guid.Empty)
        {
            await Task.CompletedTask;
            return;
        }
        
        // An expiration exactly equal to UtcNow already counts as expired.
        if(_authenticationService?.CurrentUser?.JwtTokenExpiration <= DateTime.UtcNow)
        {
            await Task.CompletedTask;
            await _authenticationService.Logout();
            return;
        }

        context.Succeed(requirement);
        await Task.CompletedTask;
    }
}
