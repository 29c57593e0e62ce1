/*
 * Holds the HttpClient and IAuthenticationService slots the managers use. The managers fill these
 * slots in their own constructors.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Models
{
    public class ManagerBase
    {
        [Microsoft.AspNetCore.Components.Inject] public HttpClient HttpClient { get; set; } = null!;
        [Inject] public IAuthenticationService UserAuth { get; set; } = null!;
    }
}
