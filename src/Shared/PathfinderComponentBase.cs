/*
 * Base class for pages that get the JS runtime, HTTP client, authentication service, navigation
 * and toast service as protected injected members. It also receives the layout's "ErrorComponent"
 * cascade and a loading flag. Both lifecycle overrides only defer to ComponentBase.
 */
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http;

namespace TorbeLia.Shared;

public class PathfinderComponentBase : ComponentBase
{
    [Inject] protected IJSRuntime JSRuntime { get; set; }
    [Inject] protected HttpClient HttpClient { get; set; }
    [Inject] protected IAuthenticationService UserAuth { get; set; }
    [Inject] protected NavigationManager NavManager { get; set; }
    [Inject] protected ToastService ToastService { get; set; }
    [CascadingParameter(Name = "ErrorComponent")] protected IErrorComponent ErrorComponent { get; set; }
    /// <summary>
    /// An unnamed cascading bool is matched by type alone, so this takes the nearest bool cascaded
    /// by any ancestor.
    /// </summary>
    [CascadingParameter] public bool DataIsLoading { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }
}
