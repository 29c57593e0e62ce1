/*
 * Carries the role name that RoleAuthHandler must find as a role claim. The name is set once, at
 * construction.
 */
using Microsoft.AspNetCore.Authorization;

namespace TorbeLia.PolicyAuth.Requirements
{
    public class RoleRequirement : IAuthorizationRequirement
    {
        public string Role { get; }

        public RoleRequirement(string role)
        {
            Role = role;
        }
    }
}
