// Test helpers: the API stand-in run in-process, and a bUnit context with the program's own registrations.
using Blazored.Modal;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using TorbeLia.Helpers;
using TorbeLia.Pages;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Tests;

public sealed class StandIn : WebApplicationFactory<ZenvotraApi.Program>
{
    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseEnvironment("Testing");

    /// <summary>Stores a document through the stand-in's own upsert endpoint.</summary>
    public async Task<T> Store<T>(string path, object document)
    {
        var response = await CreateClient().PostAsJsonAsync("Api/" + path, document);
        return (await response.Content.ReadFromJsonAsync<T>())!;
    }
}

public class TestApp : BunitContext
{
    public StandIn Api { get; } = new();

    /// <summary>
    /// Applies to every bUnit wait in all tests, since the timeout is static.
    /// </summary>
    static TestApp() => DefaultWaitTimeout = TimeSpan.FromSeconds(15);

    public TestApp()
    {
        Services.AddTorbeLia(() => Api.CreateClient());
        // Unconfigured JS calls return defaults instead of throwing.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // Radzen charts size themselves from this call; a fixed 400x300 rectangle gives them a
        // non-zero area to draw.
        JSInterop.Setup<Radzen.Blazor.Rendering.Rect>("Radzen.createChart", _ => true)
            .SetResult(new Radzen.Blazor.Rendering.Rect { Width = 400, Height = 300 });
    }

    public IAuthenticationService UserAuth => Services.GetRequiredService<IAuthenticationService>();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>Polls until done holds, for work that ends off the renderer (saves, timers), up to the wait timeout.</summary>
    public static async Task Until(Func<Task<bool>> done)
    {
        // 150 polls of 100 ms give 15 s, matching DefaultWaitTimeout. The final call re-checks
        // once more, so work that finishes on the last delay still passes.
        for (var i = 0; i < 150 && !await done(); i++) await Task.Delay(100);
        Assert.True(await done());
    }

    /// <summary>Opens the survey page /FlexFrame/{guid}{query} inside the modal cascade and waits until it shows loadedText.</summary>
    public IRenderedComponent<CascadingBlazoredModal> OpenFlexFrame(Guid flexResponseGuid, string query, string loadedText)
    {
        Get<NavigationManager>().NavigateTo($"/FlexFrame/{flexResponseGuid}{query}");
        var cut = Render<CascadingBlazoredModal>(p => p.AddChildContent<FlexFrame>(f => f.Add(x => x.FlexResponseGuid, flexResponseGuid)));
        // Five seconds here overrides the 15 s default.
        cut.WaitForAssertion(() => Assert.Contains(loadedText, cut.Markup), TimeSpan.FromSeconds(5));
        Thread.Sleep(300); // the question components finish their first loads
        return cut;
    }

    /// <summary>Signs in through the program's AuthenticationService against the stand-in's accounts.</summary>
    public Task SignIn(string email = "agent@torbelia.test", int accountTypeId = 2, string password = "Stand-In-Pass1") =>
        UserAuth.Login(Get<HttpClient>(), email, password, false, accountTypeId, WebsiteEnum.Pathfinder, null!);

    protected override void Dispose(bool disposing)
    {
        if (disposing) Api.Dispose();
        base.Dispose(disposing);
    }
}
