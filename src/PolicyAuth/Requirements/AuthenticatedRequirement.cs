/*
 * Marker requirement checked by DefaultAuthHandler; its property is always true.
 */
using Microsoft.AspNetCore.Authorization;

namespace TorbeLia.PolicyAuth.Requirements
{
    public class AuthenticatedRequirement : IAuthorizationRequirement
    {
        public bool ShouldAuthenticate => true;
    }
}
