using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using TorbeLia.Pages;
using TorbeLia.Services;
using TorbeLia.Shared;

namespace TorbeLia.Tests.Shell;

public class ShellTests
{
    [Fact]
    public void SignedOutVisitorIsSentToLoginWithTheReturnUrl()
    {
        using var app = new TestApp();
        var nav = app.Get<NavigationManager>();
        // This address becomes the return URL that the layout hands to the login page.
        nav.NavigateTo("/kato/42");

        // The layout is rendered with no user signed in, which is what triggers the redirect.
        app.Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "secret"))));

        // The path is URL-encoded into returnUrl; ignoreCase allows either hex case in the
        // escapes.
        Assert.Equal("http://localhost/login?returnUrl=%2fkato%2f42", nav.Uri, ignoreCase: true);
    }

    [Fact]
    public async Task LoginPageSignsInGoesToTheReturnUrlAndTheAuditReachesTheApi()
    {
        using var app = new TestApp();
        var nav = app.Get<NavigationManager>();
        nav.NavigateTo("/login?returnUrl=%2fkato%2f42");
        var page = app.Render<Login>();

        page.Find("#email").Change("agent@torbelia.test");
        page.Find("#password").Change("Stand-In-Pass1");
        // The account type select takes the id as text; 2 is the id TestApp.SignIn uses for the
        // agent account.
        page.Find("#accountType").Change("2");
        await page.Find("button.btn-primary").ClickAsync(new MouseEventArgs());

        // After a successful sign-in, the page follows returnUrl back to the first address.
        Assert.Equal("http://localhost/kato/42", nav.Uri);
        Assert.Contains(app.UserAuth.CurrentUser.Claims, c => c.Value == "Agent");
        var signedInBefore = await app.Api.CreateClient().GetFromJsonAsync<bool>(
            $"Api/Account/HasUserSignedInBefore?accountGuid={app.UserAuth.CurrentUser.AccountGuid}&sourceWebsite=Pathfinder");
        Assert.True(signedInBefore);
    }

    [Theory]
    [InlineData("agent@torbelia.test", "wrong", "not correct")]
    [InlineData("", "Stand-In-Pass1", "enter your e-mail")]
    public async Task LoginPageSaysWhySignInFailedAndSignsNobodyIn(string email, string password, string message)
    {
        using var app = new TestApp();
        var page = app.Render<Login>();

        page.Find("#email").Change(email);
        page.Find("#password").Change(password);
        await page.Find("button.btn-primary").ClickAsync(new MouseEventArgs());

        Assert.Contains(message, page.Find(".alert-danger").TextContent);
        // CurrentUser may be null after a failed page login, hence the null-conditional access.
        Assert.Null(app.UserAuth.CurrentUser?.JwtToken);
        // No navigation took place, so the URI is still the root the test context starts at.
        Assert.EndsWith("/", app.Get<NavigationManager>().Uri);
    }

    [Fact]
    public void TokenLoginPageSignsInTheInviteLinksUserAsAssessedUser()
    {
        using var app = new TestApp();
        app.Get<NavigationManager>().NavigateTo(
            "/tokenlogin?tokenGuid=33333333-0000-4000-8000-000000000001&inviteLinkGuid=22222222-0000-4000-8000-000000000001");

        var page = app.Render<TokenLogin>();

        // The token login finishes asynchronously after the first render, so the markup is polled
        // until the text appears.
        page.WaitForAssertion(() => Assert.Contains("Signed in as insured@torbelia.test", page.Markup));
        Assert.Contains(app.UserAuth.CurrentUser.Claims, c => c.Value == "AssessedUser");
    }

    [Fact]
    public async Task CookieBannerAcceptsForGoodAndItsPolicyModalRefusesToTheRefusalPage()
    {
        using var app = new TestApp();
        var banner = app.Render<PrivacyAndCookieAgreement>();

        // The selector matches either an anchor or a link-styled button for the policy link.
        await banner.Find("#cookieBanner a, #cookieBanner button.btn-link").ClickAsync(new MouseEventArgs());
        Assert.Contains("Privacy Policy", banner.Find(".modal").TextContent);
        // Refuse both navigates to the refusal page and closes the modal.
        await banner.FindAll(".modal button").First(b => b.TextContent == "Refuse").ClickAsync(new MouseEventArgs());
        Assert.EndsWith("/CookieRefusal", app.Get<NavigationManager>().Uri);
        Assert.Empty(banner.FindAll(".modal"));

        // Accepting removes the banner and records the acceptance through localStorage.setItem.
        await banner.Find("button.okToCookies").ClickAsync(new MouseEventArgs());
        Assert.Empty(banner.FindAll("#cookieBanner"));
        app.JSInterop.VerifyInvoke("localStorage.setItem").Arguments.SequenceEqual(["PrivacyPolicyNotification", "AcceptedCookies"]);

        // The refusal page is placed through a RouteView with MainLayout as its default layout,
        // the way the router would place it.
        var refusal = app.Render<RouteView>(p => p
            .Add(r => r.RouteData, new RouteData(typeof(CookieRefusal), new Dictionary<string, object?>()))
            .Add(r => r.DefaultLayout, typeof(MainLayout)));
        Assert.Contains("You have refused cookies.", refusal.Markup);
        Assert.EndsWith("/CookieRefusal", app.Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task ErrorsShowInMainLayoutAndToastsShowThenHide()
    {
        using var app = new TestApp();
        await app.SignIn();
        var layout = app.Render<MainLayout>();

        // ShowError runs on the renderer's dispatcher through InvokeAsync.
        await layout.InvokeAsync(() => layout.Instance.ShowError("Download failed", "The file is missing."));
        Assert.Contains("The file is missing.", layout.Find(".alert-danger").TextContent);
        // The alert's button dismisses the error.
        await layout.Find(".alert-danger button").ClickAsync(new MouseEventArgs());
        Assert.Empty(layout.FindAll(".alert-danger"));

        var toast = app.Render<Toast>();
        // A Success-level toast is expected to render with the bg-success class.
        await toast.InvokeAsync(() => app.Get<ToastService>().ShowToast("Saved", ToastLevelEnum.Success, 200));
        Assert.Contains("Saved", toast.Find(".toast.bg-success").TextContent);
        // the countdown hides it off the renderer's thread; the next render shows it gone
        await TestApp.Until(() => { toast.Render(_ => { }); return Task.FromResult(toast.FindAll(".toast").Count == 0); });
    }

    [Fact]
    public async Task BothExampleInteropsPromptThroughTheirModule()
    {
        using var app = new TestApp();
        // Each library's module path returns its own answer, so each result shows which module
        // that interop imported.
        app.JSInterop.SetupModule("./_content/TorbeLia/exampleJsInterop.js").Setup<string>("showPrompt", "Name?").SetResult("Ann");
        app.JSInterop.SetupModule("./_content/TorbeLia.Shared/exampleJsInterop.js").Setup<string>("showPrompt", "Name?").SetResult("Bo");

        Assert.Equal("Ann", await new ExampleJsInterop(app.JSInterop.JSRuntime).Prompt("Name?"));
        Assert.Equal("Bo", await new TorbeLia.Shared.ExampleJsInterop(app.JSInterop.JSRuntime).Prompt("Name?"));
    }
}
