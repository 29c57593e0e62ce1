/*
 * Base class for components, exposing the injected JS runtime, HTTP client, authentication,
 * navigation and toast services as public members. It also receives the layout's named error
 * cascade and a cascading loading flag. ToastBase builds on it.
 */
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http;

namespace TorbeLia.Shared;

public class ZenvotraComponentBase : ComponentBase
{
    [Inject] public IJSRuntime JSRuntime { get; set; }
    [Inject] public HttpClient HttpClient { get; set; }
    [Inject] public IAuthenticationService UserAuth { get; set; }
    [Inject] public NavigationManager NavManager { get; set; }
    [Inject] public ToastService ToastService { get; set; }
    /// <summary>
    /// The name must match the "ErrorComponent" value that MainLayout cascades.
    /// </summary>
    [CascadingParameter(Name = "ErrorComponent")] public IErrorComponent ErrorComponent { get; set; }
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
