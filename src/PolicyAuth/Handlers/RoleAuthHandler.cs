/*
 * Meets a role requirement only when the current user has a non-empty account GUID and an
 * unexpired token, and the principal being checked carries the required role claim. An expired
 * token logs the user out and leaves the requirement unmet.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TorbeLia.PolicyAuth.Requirements;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.PolicyAuth.Handlers;

public class RoleAuthHandler : AuthorizationHandler<RoleRequirement>
{
    private readonly IAuthenticationService _authenticationService;
    
    public RoleAuthHandler(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, RoleRequirement requirement)
    {
        if(_authenticationService.CurrentUser is null)
        {
            await Task.CompletedTask;
            return;
        }
        
        Guid acctGuid = _authenticationService?.CurrentUser?.AccountGuid ?? Guid.Empty;
        
        if (acctGuid == Guid.Empty)
        {
            await Task.CompletedTask;
            return;
        }
        
        if(_authenticationService?.CurrentUser?.JwtTokenExpiration <= DateTime.UtcNow)
        {
            await Task.CompletedTask;
            await _authenticationService.Logout();
            return;
        }
        
        // The role is read from context.User, not CurrentUser. It is matched on the standard role
        // claim type with exact, case-sensitive equality, so 'admin' does not satisfy 'Admin'.
        if (context.User.HasClaim(claim => claim.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role" && claim.Value == requirement.Role))
        {
            context.Succeed(requirement);
        }

        await Task.CompletedTask;
    }
}
