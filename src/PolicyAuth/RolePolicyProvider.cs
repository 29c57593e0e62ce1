/*
 * Treats every policy name as a role: GetPolicyAsync("Admin") builds a policy needing an
 * authenticated user with an Admin role claim. Default and fallback both use
 * AuthenticatedRequirement, and a new policy is built on each call.
 */
using Microsoft.AspNetCore.Authorization;
using TorbeLia.PolicyAuth.Requirements;

namespace TorbeLia.PolicyAuth
{
    public class RolePolicyProvider : IAuthorizationPolicyProvider
    {
        public Task<AuthorizationPolicy> GetDefaultPolicyAsync()
        {
            return Task.FromResult(AuthPolicies.DefaultPolicy());
        }

        public Task<AuthorizationPolicy?> GetFallbackPolicyAsync()
        {
            return GetDefaultPolicyAsync();
        }

        public Task<AuthorizationPolicy?> GetPolicyAsync(string role)
        { 
           return Task.FromResult<AuthorizationPolicy?>(AuthPolicies.HasRole(role));
        }
    }
}
