// Sign-in calls: AuthenticationService, the role policy and its handlers against the API stand-in.
using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using TorbeLia.Managers;
using TorbeLia.Services.Interfaces;
using ZenvotraApi.Shared.Auth;

namespace TorbeLia.Tests.SignIn;

public class SignInTests
{
    /// <summary>
    /// The full claim type URI for roles, the same value as ClaimTypes.Role; the tests match claims
    /// against it.
    /// </summary>
    const string Role = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

    [Fact]
    public async Task Sign_in_stores_the_user_with_token_role_and_login_audit()
    {
        using var app = new TestApp();
        // Signs in with the employee address and account type 1.
        await app.SignIn("employee@torbelia.test", 1);
        var user = app.UserAuth.CurrentUser;
        Assert.StartsWith("standin.", user.JwtToken);
        Assert.True(user.JwtTokenExpiration > DateTime.UtcNow);
        Assert.Contains(user.Claims, c => c.Type == Role && c.Value == "Employee");
        // The login audit is recorded per website, here Pathfinder.
        Assert.True(await app.Get<AccountManager>().HasUserSignedInBefore(user.AccountGuid, "Pathfinder"));
        // A successful sign-in writes the user to local storage under the key userjson.
        Assert.Contains(app.JSInterop.Invocations, i => i.Identifier == "localStorage.setItem" && (string)i.Arguments[0]! == "userjson");
    }

    [Theory]
    [InlineData("agent@torbelia.test", "wrong-password")]
    [InlineData("", "Stand-In-Pass1")]
    public async Task Wrong_password_or_empty_email_signs_nobody_in(string email, string password)
    {
        using var app = new TestApp();
        // Uses account type 2; the failure comes from the wrong password or the empty e-mail
        // alone.
        await app.SignIn(email, 2, password);
        // After a failed sign-in CurrentUser still exists here, but it has no token and no claims.
        Assert.Null(app.UserAuth.CurrentUser.JwtToken);
        Assert.Empty(app.UserAuth.CurrentUser.Claims);
        Assert.DoesNotContain(app.JSInterop.Invocations, i => i.Identifier == "localStorage.setItem");
    }

    [Fact]
    public async Task Token_login_with_the_stored_invite_link_signs_in_as_assessed_user()
    {
        using var app = new TestApp();
        await app.UserAuth.TokenLogin(app.Get<HttpClient>(), Guid.Parse("33333333-0000-4000-8000-000000000001"), Guid.Parse("22222222-0000-4000-8000-000000000001"), null!);
        var user = app.UserAuth.CurrentUser;
        Assert.Equal(("insured@torbelia.test", Guid.Parse("11111111-0000-4000-8000-000000000005")), (user.Email, user.AccountGuid));
        Assert.Contains(user.Claims, c => c.Type == Role && c.Value == "AssessedUser");
    }

    [Fact]
    public async Task Change_password_and_refresh_jwt_return_the_stand_ins_answer()
    {
        using var app = new TestApp();
        await app.SignIn();
        var change = new ApplicationUserChangePasswordRequest { Email = "agent@torbelia.test", CurrentPassword = "wrong-password", NewPassword = "New-Pass12", ConfirmPassword = "New-Pass12" };
        // ChangePassword returns a success flag and a message; with the wrong current password the
        // change is refused.
        Assert.Equal((false, "The current password is wrong."), await app.UserAuth.ChangePassword(app.Get<HttpClient>(), change, app.UserAuth.CurrentUser.JwtToken!, null!));
        change.CurrentPassword = "Stand-In-Pass1";
        Assert.Equal((true, "The password was changed."), await app.UserAuth.ChangePassword(app.Get<HttpClient>(), change, app.UserAuth.CurrentUser.JwtToken!, null!));
        // Signing in with the old default password now fails and leaves no token.
        await app.SignIn();
        Assert.Null(app.UserAuth.CurrentUser.JwtToken);
        // The new password signs in.
        await app.SignIn(password: "New-Pass12");
        var first = app.UserAuth.CurrentUser;
        Assert.StartsWith("standin.", first.JwtToken);
        // RefreshJwt replaces CurrentUser with a fresh token for the same account, keeping the
        // Agent role.
        await app.UserAuth.RefreshJwt(app.Get<HttpClient>(), null!);
        var refreshed = app.UserAuth.CurrentUser;
        Assert.Equal((first.AccountGuid, first.Email), (refreshed.AccountGuid, refreshed.Email));
        Assert.StartsWith("standin.", refreshed.JwtToken);
        Assert.NotEqual(first.JwtToken, refreshed.JwtToken);
        Assert.Contains(refreshed.Claims, c => c.Type == Role && c.Value == "Agent");
        refreshed.Email = "nobody@torbelia.test"; // the stand-in refreshes no such account
        await app.UserAuth.RefreshJwt(app.Get<HttpClient>(), null!);
        // A failed refresh leaves the very same user object in place.
        Assert.Same(refreshed, app.UserAuth.CurrentUser);
    }

    [Fact]
    public async Task Local_storage_reads_back_an_object_it_stored()
    {
        using var app = new TestApp();
        var storage = app.Get<ILocalStorageService>();
        await storage.SetJsonItem("user", new ApplicationUser { Email = "ann@example.test", Claims = [new() { Type = Role, Value = "Agent" }] });
        // Loose JS mode returns nothing by default, so getItem is set to return the exact string
        // setItem received, which completes the round trip.
        app.JSInterop.Setup<string>("localStorage.getItem", "user").SetResult((string)app.JSInterop.Invocations["localStorage.setItem"].Single().Arguments[1]!);
        var user = await storage.GetJsonItem<ApplicationUser>("user");
        // Assert.Single also checks that exactly one claim came back.
        Assert.Equal(("ann@example.test", "Agent"), (user.Email, Assert.Single(user.Claims).Value));
    }

    [Fact]
    public async Task A_signed_in_agent_satisfies_the_agent_role_policy_and_not_employee()
    {
        using var app = new TestApp();
        // bUnit puts a placeholder IAuthorizationService before AddAuthorizationCore's TryAdd; the program gets the default one
        app.Services.AddScoped<IAuthorizationService, DefaultAuthorizationService>();
        ClaimsPrincipal principal = new();
        // The principal is captured from the provider's change event, so it is the one the app
        // publishes when the user signs in.
        app.Get<AuthenticationStateProvider>().AuthenticationStateChanged += async state => principal = (await state).User;
        await app.SignIn();
        var authorization = app.Get<IAuthorizationService>();
        // The agent passes the Agent policy and fails Employee, and an unauthenticated identity
        // fails Agent.
        Assert.True((await authorization.AuthorizeAsync(principal, "Agent")).Succeeded);
        Assert.False((await authorization.AuthorizeAsync(principal, "Employee")).Succeeded);
        Assert.False((await authorization.AuthorizeAsync(new ClaimsPrincipal(new ClaimsIdentity()), "Agent")).Succeeded);
    }

    [Fact]
    public async Task An_expired_stored_user_is_signed_out_to_login()
    {
        using var app = new TestApp();
        // This token expired one hour ago.
        var expired = new ApplicationUser { AccountGuid = Guid.NewGuid(), Email = "agent@torbelia.test", JwtToken = "standin.old", JwtTokenExpiration = DateTime.UtcNow.AddHours(-1) };
        // The user is serialized twice: Newtonsoft makes the user JSON, and System.Text.Json wraps
        // that as a JSON string, which the mock returns for getItem.
        app.JSInterop.Setup<string>("localStorage.getItem", "userjson").SetResult(System.Text.Json.JsonSerializer.Serialize(JsonConvert.SerializeObject(expired)));
        app.Get<NavigationManager>().NavigateTo("/Kato/QuoteOptions");
        // Initialize reads the stored user, sees the expired token, removes the stored item and
        // redirects to login with the current path as returnUrl.
        await app.UserAuth.Initialize();
        Assert.Null(app.UserAuth.CurrentUser);
        // The comparison ignores case because the path and its escapes are lower-cased in the
        // expected value.
        Assert.EndsWith("/login?returnUrl=%2fkato%2fquoteoptions", app.Get<NavigationManager>().Uri, StringComparison.OrdinalIgnoreCase);
        Assert.Contains(app.JSInterop.Invocations, i => i.Identifier == "localStorage.removeItem");
    }
}
