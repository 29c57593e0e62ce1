using Microsoft.AspNetCore.Authorization;
using TorbeLia.PolicyAuth.Requirements;

namespace TorbeLia.PolicyAuth
{
    /// <summary>
    /// Policy factories used by RolePolicyProvider. Admin and Employee are meant to be passed as
    /// policy names.
    /// </summary>
    public static class AuthPolicies
    {
        /// <summary>
        /// A constant for accessing the Admin Role
        /// </summary>
        public const string Admin = "Admin";
        /// <summary>
        /// A constant for accessing the Employee Role
        /// </summary>
        public const string Employee = "Employee";

        /// <summary>
        /// Default Policy
        /// </summary>
        /// <returns>A policy that requires the user to be signed in</returns>
        public static AuthorizationPolicy DefaultPolicy()
        {
            // Uses the custom requirement instead of RequireAuthenticatedUser so
            // DefaultAuthHandler can let anonymous routes through.
            return  new AuthorizationPolicyBuilder()
                .AddRequirements(new AuthenticatedRequirement())
                .Build();
        }
        /// <summary>
        /// the has role policy
        /// </summary>
        /// <param name="role">the role requirement to be passed via AuthPolicies ex.: AuthPolicies.Admin </param>
        public static AuthorizationPolicy HasRole(string role)
        {
            // Both must hold: an authenticated identity, and a role claim equal to role as checked
            // by RoleAuthHandler.
            return new AuthorizationPolicyBuilder()
                .RequireAuthenticatedUser()
                .AddRequirements(new RoleRequirement(role))
                .Build();
        }
    }
}
