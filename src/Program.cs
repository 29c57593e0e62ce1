/*
 * Starts the Blazor WebAssembly app. It mounts App and HeadOutlet, registers services through
 * AddTorbeLia, builds the host, initializes authentication and then runs. The registrations sit in
 * an extension method on IServiceCollection rather than inline on the builder.
 */
using Blazored.Modal;
using BlazorStrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Radzen;
using TorbeLia;
using TorbeLia.Helpers;
using TorbeLia.PolicyAuth;
using TorbeLia.PolicyAuth.Handlers;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.NonDbLogging;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// The delegate captures the host's base address, so relative request URIs resolve against the
// app's own origin.
builder.Services.AddTorbeLia(() => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });

var host = builder.Build();
// Awaited before RunAsync, so authentication initialization finishes before the root component
// first renders.
await host.Services.GetRequiredService<IAuthenticationService>().Initialize();
await host.RunAsync();

public static class ProgramRegistrations
{
    /// <summary>Registers everything the app injects or constructs; the tests use the same registrations.</summary>
    public static IServiceCollection AddTorbeLia(this IServiceCollection services, Func<HttpClient> httpClient)
    {
        // Each scope that resolves HttpClient calls the delegate once, so the client comes from
        // the caller's factory rather than a fixed instance.
        services.AddScoped(_ => httpClient());
        services.AddScoped<ILocalStorageService, LocalStorageService>();
        services.AddScoped<AuthenticationStateProvider, ZenvotraComponentAuthenticationStateProvider>();
        services.AddScoped<IAuthenticationService, AuthenticationService>();
        services.AddScoped<ToastService>();
        services.AddScoped<FlexSurveyState>();
        services.AddAuthorizationCore();
        services.AddCascadingAuthenticationState();
        // Registered as a singleton, while the two handlers below are scoped. Both handlers sit
        // under the same interface, and the authorization service runs every registered handler
        // for each check.
        services.AddSingleton<IAuthorizationPolicyProvider, RolePolicyProvider>();
        services.AddScoped<IAuthorizationHandler, DefaultAuthHandler>();
        services.AddScoped<IAuthorizationHandler, RoleAuthHandler>();
        services.AddManagers(typeof(Program).Assembly);
        services.AddRadzenComponents();
        services.AddBlazoredModal();
        services.AddBlazorStrap();
        services.AddSingleton<ConsoleErrorLogger>();
        return services;
    }
}
