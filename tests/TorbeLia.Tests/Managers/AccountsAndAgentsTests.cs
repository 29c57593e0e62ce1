// Purposes "sign-in, accounts, invite links, API keys", "agents & agency" and "insureds & assessed".
using TorbeLia.Managers;
using TorbeLia.Models;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Survey;

namespace TorbeLia.Tests.Managers;

/// <summary>
/// Each test builds a signed-in TestApp and takes managers from it with Get. Most records are
/// created in pairs, so a lookup must return the right one rather than the only one. Unknown guids
/// are expected to give objects with empty ids rather than null.
/// </summary>
public class AccountsAndAgentsTests
{
    [Fact]
    public async Task Accounts_invite_links_and_api_keys()
    {
        using var app = new TestApp();
        await app.SignIn();
        var auth = app.Get<AuthManager>();
        // After logging in the employee account, the refreshed token must keep the account and
        // email but differ from the first token.
        var user = await auth.Login("employee@torbelia.test", "Stand-In-Pass1", false, 1);
        var refreshed = await auth.RefreshJwt(user.Email!, user.JwtToken!, 1);
        Assert.Equal((user.AccountGuid, user.Email), (refreshed.AccountGuid, refreshed.Email));
        Assert.NotEqual(user.JwtToken, refreshed.JwtToken);
        Assert.True(await auth.SignUpRequest(new SignUpModel { UserName = "Sam", UserEmail = "sam@example.test" }));

        var accounts = app.Get<AccountManager>();
        var (a, b) = (Guid.NewGuid(), Guid.NewGuid());
        // Audits are kept per source: the first account has an audit only for its own source, so
        // asking about the other source returns false.
        Assert.True(await accounts.CreateAccountLoginAudit(new AccountLoginAudit { AccountGuid = a, Source = "Pathfinder", WasSuccess = true }));
        Assert.True(await accounts.CreateAccountLoginAudit(new AccountLoginAudit { AccountGuid = b, Source = "Kato", WasSuccess = true }));
        Assert.True(await accounts.HasUserSignedInBefore(a, "Pathfinder"));
        Assert.False(await accounts.HasUserSignedInBefore(a, "Kato"));
        Assert.True(await accounts.CreateAccount(a));
        Assert.True(await accounts.DisableOrEnableAccount(a, false));
        // Disabling an unknown account returns false, and fetching one returns an object with an
        // empty guid.
        Assert.False(await accounts.DisableOrEnableAccount(Guid.NewGuid(), false));
        Assert.Equal(Guid.Empty, (await accounts.GetAccount(Guid.NewGuid())).AccountGuid);

        var links = app.Get<InviteLinkManager>();
        var l1 = await links.CreateNewInviteLink(new InviteLink { AccountGuid = a, InviteLinkTypeId = 1 });
        var l2 = await links.CreateNewInviteLink(new InviteLink { AccountGuid = b, InviteLinkTypeId = 2 });
        Assert.NotEqual(l1!.InviteLinkGuid, l2!.InviteLinkGuid);
        Assert.Equal(b, (await links.GetInviteLink(l2.InviteLinkGuid))!.AccountGuid);
        // Setting a password through the first account's fresh link is expected to fail, while the
        // fixed guids below succeed.
        Assert.False((await links.SetPassword(new PasswordResetModel { AccountGuid = a, InviteLinkGuid = l1.InviteLinkGuid, NewPassword = "New-Pass12", VerifyNewPassword = "New-Pass12" }))!.Success);
        var (insured, insuredLink) = (Guid.Parse("11111111-0000-4000-8000-000000000005"), Guid.Parse("22222222-0000-4000-8000-000000000001"));
        Assert.True((await links.SetPassword(new PasswordResetModel { AccountGuid = insured, InviteLinkGuid = insuredLink, NewPassword = "New-Pass12", VerifyNewPassword = "New-Pass12" }))!.Success);
        // After the reset, the insured email logs in with the new password, and the old one yields
        // no token.
        Assert.NotNull((await auth.Login("insured@torbelia.test", "New-Pass12", false, 5)).JwtToken);
        Assert.Null((await auth.Login("insured@torbelia.test", "Stand-In-Pass1", false, 5)).JwtToken);
        // Even for new guids, the warranty invite URL is expected to contain the Kato warranty
        // path.
        Assert.Contains("/Kato/Warranty/", (await links.GetKatoBindCoverageWarrantyFromFlex(Guid.NewGuid(), Guid.NewGuid()))!.InviteUrl);
        Assert.Equal(Guid.Empty, (await links.GetInviteLink(Guid.NewGuid()))!.InviteLinkGuid);

        var keys = app.Get<ApiKeyManager>();
        // Two keys are stored under different names and owners, so each lookup must pick the
        // matching one.
        Assert.True(await keys.UpdateApiKeyValue(new ApiKey { ApiOwnerGuid = a, ApiKeyName = (LookupsApiKeyEnum)1 }));
        Assert.True(await keys.UpdateApiKeyValue(new ApiKey { ApiOwnerGuid = b, ApiKeyName = (LookupsApiKeyEnum)2 }));
        Assert.Equal(b, (await keys.GetApiKeyByName((LookupsApiKeyEnum)2)).ApiOwnerGuid);
        Assert.Equal((LookupsApiKeyEnum)1, (await keys.GetApiKeyByOwner(a)).ApiKeyName);
        Assert.Equal(Guid.Empty, (await keys.GetApiKeyByOwner(Guid.NewGuid())).ApiKeyGuid);
    }

    [Fact]
    public async Task Agents_and_agency()
    {
        using var app = new TestApp();
        await app.SignIn();
        var (loc1, loc2) = (Guid.NewGuid(), Guid.NewGuid());
        var locations = app.Get<LocationManager>();
        Assert.True(await locations.CreateLocation(new Location { LocationGuid = loc1 }));
        Assert.True(await locations.CreateLocation(new Location { LocationGuid = loc2 }));
        // Looking up the second location must return that one, not the first.
        Assert.Equal(loc2, (await locations.GetLocation(loc2)).LocationGuid);

        var agents = app.Get<AgentManager>();
        var (a1, a2) = (Guid.NewGuid(), Guid.NewGuid());
        // Two agents share the first location. The update then renames the second, and the listing
        // is expected in creation order.
        Assert.True(await agents.CreateAgent(new Agent { AgentGuid = a1, LocationGuid = loc1, AgentName = "Ann", AgentEmail = "ann@example.test" }));
        Assert.True(await agents.CreateAgent(new Agent { AgentGuid = a2, LocationGuid = loc1, AgentName = "Bo", AgentEmail = "bo@example.test" }));
        Assert.True(await agents.UpdateSettings(new Agent { AgentGuid = a2, LocationGuid = loc1, AgentName = "Bob", AgentEmail = "bo@example.test" }));
        Assert.Equal(a1, (await agents.GetAgentByEmail("ann@example.test")).AgentGuid);
        Assert.Equal("Bob", (await agents.GetAgent(a2)).AgentName);
        Assert.Equal(new[] { a1, a2 }, (await agents.GetEditableActiveAgentsByLocation(loc1))!.Select(x => x.AgentGuid));
        // The second location has no agents until the first agent moves there.
        Assert.Empty((await agents.GetEditableActiveAgentsByLocation(loc2))!);
        Assert.True(await agents.UpdateMostRecentProducerEmployee(new Agent { AgentGuid = a1, LocationGuid = loc2 }));
        Assert.Equal(loc2, (await agents.GetAgent(a1)).LocationGuid);
        // the components pass the signed-in account's guid as agentGuid
        Assert.Equal("Alex Agent", (await agents.GetAgentForPathfinder(app.UserAuth.CurrentUser.AccountGuid)).AgentName);
        // The reset link is expected to resolve, through the invite link manager, to the agent's
        // own guid.
        var reset = await agents.GetAgentResetLink(a1);
        Assert.Equal(a1, (await app.Get<InviteLinkManager>().GetInviteLink(reset.InviteLinkGuid))!.AccountGuid);
        Assert.Equal(Guid.Empty, (await agents.GetAgent(Guid.NewGuid())).AgentGuid);

        var licenses = app.Get<AgencyLicenseManager>();
        var lic1 = Guid.NewGuid();
        Assert.True(await licenses.CreateAgencyLicenseAsync(new AgencyLicense { AgencyLicenseGuid = lic1 }));
        Assert.Equal(lic1, (await licenses.GetAgencyLicenseAsync(lic1)).AgencyLicenseGuid);

        var companies = app.Get<CompanyManager>();
        var (c1, c2) = (Guid.NewGuid(), Guid.NewGuid());
        // With &&, the second save runs only if the first returned true.
        Assert.True(await companies.SaveCompany(new Company { CompanyGuid = c1 }) && await companies.SaveCompany(new Company { CompanyGuid = c2 }));
        Assert.Equal(c2, (await companies.GetCompanyWithLicensesAsync(c2))!.CompanyGuid);
        // For this prefix, with no company saved under it in this test, the next suffix is
        // expected to be 1.
        Assert.Equal(1, await companies.GetNextAgencyNewtonCodeSuffix("ZZ"));

        var m1 = await app.Get<MessageManager>().CreateNewDirectMessage(new MessageModel());
        var m2 = await app.Get<MessageManager>().CreateNewDirectMessage(new MessageModel());
        // Each new direct message gets its own guid.
        Assert.NotEqual(m1.MessageGuid, m2.MessageGuid);
        // An unknown guid gives an empty experts list, and an unknown site project id gives a
        // record with id 0.
        Assert.Empty((await app.Get<EmployeeManager>().GetCobExperts(Guid.NewGuid()))!.Experts);
        Assert.Equal(0, (await app.Get<SiteUrlManager>().GetSiteUrlBySiteProjectId(7)).SiteProjectId);
    }

    [Fact]
    public async Task Insureds_and_assessed()
    {
        using var app = new TestApp();
        await app.SignIn();
        var assessed = app.Get<AssessedManager>();
        var (s1, s2) = (Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await assessed.AddAssessed(new Assessed { AssessedGuid = s1, AssessedName = "Acme Tanks", Address1 = "1 Main St" }));
        Assert.True(await assessed.AddAssessed(new Assessed { AssessedGuid = s2, AssessedName = "Bolt Fuel", Address1 = "2 Oak Ave" }));
        Assert.True(await assessed.UpdateAssessed(new Assessed { AssessedGuid = s2, AssessedName = "Bolt Fuel", Address1 = "2 Oak Ave", City = "Troy" }));
        Assert.Equal("Troy", (await assessed.GetAssessedByGuid(s2)).City);
        // Name and address must match together: the first name with the second address finds
        // nothing.
        Assert.Equal(s1, (await assessed.GetAssessedByNameAndAddress("Acme Tanks", "1 Main St")).AssessedGuid);
        Assert.Equal(Guid.Empty, (await assessed.GetAssessedByNameAndAddress("Acme Tanks", "2 Oak Ave")).AssessedGuid);
        // Superset allows other active records besides these two.
        Assert.Superset(new HashSet<Guid> { s1, s2 }, (await assessed.GetAllActiveAssessed())!.Select(a => a.AssessedGuid).ToHashSet());

        var agent = app.UserAuth.CurrentUser.AccountGuid;
        var (i1, i2) = (Guid.NewGuid(), Guid.NewGuid());
        // The two insureds share a name and zip but differ in address, so the address alone picks
        // the second.
        app.Put("Insured", new Insured { InsuredGuid = i1, Name = "Acme Tanks", Address = "1 Main St", ZipCode = "12180" },
            new Insured { InsuredGuid = i2, Name = "Acme Tanks", Address = "9 Elm St", ZipCode = "12180" });
        // Two account insureds belong to the signed-in account, and both are counted below.
        app.Put("PathfinderAccountInsured", new PathfinderAccountInsured { AgentGuid = agent, InsuredName = "Acme Tanks" },
            new PathfinderAccountInsured { AgentGuid = agent, InsuredName = "Bolt Fuel" });
        var insureds = app.Get<InsuredManager>();
        Assert.Equal(i2, Assert.Single((await insureds.GetMatchingInsureds("Acme Tanks", "9 Elm St", "12180"))!).InsuredGuid);
        Assert.Equal("Acme Tanks", (await insureds.GetInsured(i1))!.Name);
        Assert.Equal(2, (await insureds.GetInsuredInfoForPathFinderAccounts(agent))!.Count);
        // The lowercase term matches only the second name, so the search ignores case.
        Assert.Equal("Bolt Fuel", Assert.Single((await insureds.GetByAgentAndSearchTerm(agent, "bolt"))!).InsuredName);
        // Assert.Empty throws on null, so a search with no match must return an empty list.
        Assert.Empty((await insureds.GetMatchingInsureds("Nobody", "", ""))!);
        Assert.Equal(Guid.Empty, (await app.Get<InsuredUserManager>().GetInsuredUserByGuid(Guid.NewGuid()))!.InsuredUserGuid);
    }
}
