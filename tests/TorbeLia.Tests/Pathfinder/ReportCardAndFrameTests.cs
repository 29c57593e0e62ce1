using Bunit;
using Microsoft.Extensions.DependencyInjection;
using System.Text.Json;
using System.Text.Json.Nodes;
using TorbeLia.Components;
using TorbeLia.Helpers;
using TorbeLia.Managers;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Pathfinder;
using ZenvotraApi.Shared.Vetting;

namespace TorbeLia.Tests.Pathfinder;

/// <summary>Parts a caller places: the report card modal, the learning center nav and the flex frame helper.</summary>
public class ReportCardAndFrameTests
{
    /// <summary>Puts a document into the stand-in's store, for entities the API only reads (no upsert endpoint).</summary>
    internal static void Seed(TestApp app, string entity, object doc)
    {
        var store = app.Api.Services.GetRequiredService<ZenvotraApi.Store>();
        // Serializes the object to a JSON node, passes it through Norm, and adds it under the
        // entity name while holding the store's Sync lock.
        lock (store.Sync) store.All(entity).Add((JsonObject)ZenvotraApi.Store.Norm(JsonSerializer.SerializeToNode(doc))!);
    }

    [Fact]
    public async Task ReportCardModal_shows_one_issue_table_per_card_each_time_it_opens()
    {
        using var app = new TestApp();
        await app.SignIn();
        var pig = Guid.NewGuid();
        // Details are seeded only for profile 7, under the same process instance guid the card
        // collection carries.
        Seed(app, "ReportCardDetailsViewModel", new { processInstanceGuid = pig, profileId = 7, coverageIssueList = new[]
            { new { coverageIssueName = "Mold", coverageIssueDescription = "Mold exclusion", coveredText = "Pass" } } });
        // Two cards: profile 7 has seeded details and profile 8 has none.
        var card = new ReportCardViewModelCollection { AssessedName = "Acme Tanks", ProcessInstanceGuid = pig,
            ReportCards = { new() { ProfileId = 7, ProfilePassed = true }, new() { ProfileId = 8 } } };
        var cut = app.Render<ReportCardModal>();

        // Opening the modal twice checks that closing clears the earlier contents, so the second
        // opening shows one table again rather than two.
        for (var opening = 0; opening < 2; opening++)
        {
            await cut.InvokeAsync(() => cut.Instance.ShowModal(card));
            Assert.Contains("Company: Acme Tanks", cut.Find("h5.float-end").TextContent);
            // The single seeded issue fills one row with its name, description and covered text,
            // in that order.
            Assert.Equal(["Mold", "Mold exclusion", "Pass"], cut.FindAll("tbody td").Select(td => td.TextContent));
            Assert.Single(cut.FindAll("table"));
            // Profile 8 has no seeded details, so its card shows the no-data heading instead of a
            // table.
            Assert.Equal("No data found", cut.Find("h5.p-5").TextContent);
            // Close must remove all of the modal markup before the next opening.
            cut.FindAll("button").Single(b => b.TextContent == "Close").Click();
            Assert.Empty(cut.FindAll(".modal"));
        }
    }

    [Fact]
    public void LearningCenterNav_renders_its_links()
    {
        using var app = new TestApp();
        var cut = app.Render<LearningCenterNav>();
        Assert.Equal(["/LearningCenter", "/LearningCenter/ProductExpertise", "/LearningCenter/BusinessOfEnvironmental", "/LearningCenter/TakeABreak"],
            cut.FindAll("#lcNavId > .learning-button-nav a").Select(a => a.GetAttribute("href")));
    }

    [Fact]
    public async Task FlexFrameHelper_creates_one_response_per_path_recording_and_an_invite_link_carrying_it()
    {
        using var app = new TestApp();
        await app.SignIn();
        var (responses, links) = (app.Get<FlexResponseManager>(), app.Get<FlexResponseLinkManager>());
        var (account, recording) = (app.UserAuth.CurrentUser.AccountGuid, Guid.NewGuid());
        var module = new PathfinderModule { FlexDefinitionId = 12 };

        // Two calls use the same recording and one uses a new recording. The same recording yields
        // the same response guid, and a different recording yields a new one.
        var first = await FlexFrameHelper.SetUpFlexResponse(module, account, recording, responses, links);
        var second = await FlexFrameHelper.SetUpFlexResponse(module, account, recording, responses, links);
        var other = await FlexFrameHelper.SetUpFlexResponse(module, account, Guid.NewGuid(), responses, links);

        Assert.NotEqual(Guid.Empty, first.FlexResponseGuid);
        Assert.Equal((12, account), (first.FlexDefinitionId, first.SavedBySecurityAccountGuid));
        Assert.Equal(first.FlexResponseGuid, second.FlexResponseGuid);
        Assert.NotEqual(first.FlexResponseGuid, other.FlexResponseGuid);
        // The response link records which path recording the response belongs to.
        Assert.Equal(recording, (await links.GetFlexResponseLink(first.FlexResponseGuid)).PathRecordingGuid);

        var invite = await FlexFrameHelper.SetUpInviteLink(first.FlexResponseGuid, account, app.Get<InviteLinkManager>());
        var stored = await app.Get<InviteLinkManager>().GetInviteLink(invite.InviteLinkGuid);
        // The invite carries exactly one link parameter: the response guid as a string.
        Assert.Equal(first.FlexResponseGuid.ToString(), stored.LinkParams.Single().Value);
        Assert.Equal(account, stored.AccountGuid);
        // The expiry is about 30 days ahead; the 29.9-day lower bound leaves room for the time
        // spent between creating the link and this check.
        Assert.InRange(stored.InviteExpiredZoned - DateTimeOffset.Now, TimeSpan.FromDays(29.9), TimeSpan.FromDays(30));
    }
}
