// Purposes "flex survey data, rating & checkout", "Kato presentation" and "Pathfinder".
using FlexLibrary;
using TorbeLia.Managers;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Flex;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.Policy;

namespace TorbeLia.Tests.Managers;

public class SurveyKatoPathfinderTests
{
    [Fact]
    public async Task Flex_survey_data_rating_and_checkout()
    {
        using var app = new TestApp();
        await app.SignIn();
        var responses = app.Get<FlexResponseManager>();
        var r1 = await responses.AddNewResponse(new FlexResponse { FlexDefinitionId = 3 });
        var r2 = await responses.AddNewResponse(new FlexResponse { FlexDefinitionId = 4 });
        // Each AddNewResponse call assigns a fresh, non-empty response guid.
        Assert.NotEqual(Guid.Empty, r1.FlexResponseGuid);
        Assert.NotEqual(r1.FlexResponseGuid, r2.FlexResponseGuid);
        Assert.Equal(4, (await responses.GetFlexResponseByGuid(r2.FlexResponseGuid))!.FlexDefinitionId);
        var links = app.Get<FlexResponseLinkManager>();
        var path = Guid.NewGuid();
        // The link ties response r1 to a path recording, so the response can be found through that
        // path guid.
        var link = await links.CreateNewResponseLink(new FlexResponseLink { FlexResponseGuid = r1.FlexResponseGuid, PathRecordingGuid = path });
        Assert.True(await links.UpdateFlexResponseLink(link));
        Assert.Equal(path, (await links.GetFlexResponseLink(r1.FlexResponseGuid)).PathRecordingGuid);
        Assert.Equal(r1.FlexResponseGuid, (await responses.GetByLinkingGuid(path))!.FlexResponseGuid);
        // An unknown path guid gives a response with an empty guid rather than null.
        Assert.Equal(Guid.Empty, (await responses.GetByLinkingGuid(Guid.NewGuid()))!.FlexResponseGuid);

        var frg = r1.FlexResponseGuid;
        var definitions = app.Get<FlexDefinitionManager>();
        Assert.True(await definitions.AddAnswer([new FlexAnswer { FlexResponseGuid = frg, QuestionDataName = "InsuredName", Answer = "Acme" },
            new FlexAnswer { FlexResponseGuid = frg, QuestionDataName = "TankCount", Answer = "2" }]));
        // The delete identifies the answer by response guid and data name, which leaves
        // InsuredName as the only answer.
        Assert.True(await definitions.DeleteAnswer(new FlexAnswer { FlexResponseGuid = frg, QuestionDataName = "TankCount" }));
        Assert.True(await definitions.UpdateCalculatedFields(new FlexAnswer { FlexResponseGuid = frg, QuestionDataName = "InsuredName" }));
        var saveStates = app.Get<FlexResponseSaveStateManager>();
        // The save state for frg reflects the answers saved through the definition manager.
        Assert.Equal("Acme", Assert.Single((await saveStates.GetFlexResponseSaveState(frg)).Answers.FlexAnswers).Answer);

        var prospect = Guid.NewGuid();
        var s1 = await saveStates.SaveFlexResponseSaveState(new FlexResponseSaveState { PolicyProspectGuid = prospect });
        await saveStates.SaveFlexResponseSaveState(new FlexResponseSaveState { PolicyProspectGuid = prospect, IsRenewal = true });
        // Two saves plus the copy make three save states under the prospect, and the copy gets its
        // own response guid.
        var copy = await saveStates.CopyProjectSurveyAndAllInfo(prospect);
        Assert.NotEqual(s1.FlexResponseGuid, copy.FlexResponseGuid);
        Assert.Equal(3, (await saveStates.GetAllFlexResponseSaveStateByPolicyProspectGuid(prospect)).Count());
        Assert.Equal(prospect, (await saveStates.GetFlexResponseSaveStateByPolicyProspectGuid(prospect, 3)).PolicyProspectGuid);
        // UpdateInsured returns the save state of the response it was given.
        Assert.Equal(frg, (await saveStates.UpdateInsured(new FlexUpdateInsured { FlexResponseGuid = frg, InsuredGuid = Guid.NewGuid() })).FlexResponseGuid);
        Assert.Empty(await saveStates.GetAllFlexResponseSaveStateByPolicyProspectGuid(Guid.NewGuid()));

        var rating = app.Get<FlexRatingManager>();
        await rating.GenerateSelectedOptions(new FlexRating { FlexResponseGuid = frg, QuickRaterPremium = 1250m });
        await rating.GenerateSelectedOptions(new FlexRating { FlexResponseGuid = r2.FlexResponseGuid, QuickRaterPremium = 980m });
        // Pricing is kept per response: 1250 for frg and 980 for r2.
        Assert.Equal(1250m, (await rating.GetPricing(frg))!.QuickRaterPremium);
        // A manual submission for r2 carries r2's stored premium.
        Assert.Equal(980m, (await rating.CreateManualSubmission(r2.FlexResponseGuid)).QuickRaterPremium);
        // An unknown response gives pricing with zero premium rather than null.
        Assert.Equal(0m, (await rating.GetPricing(Guid.NewGuid()))!.QuickRaterPremium);
        Assert.Equal(frg, (await app.Get<SubmissionManager>().CreateOfflineSubmission(frg)).FlexResponseGuid);
        Assert.Equal("Main St", (await app.Get<AcordManager>().ScanAcordDocFromBytes(new Acord { FileData = [1, 2], PremisesStreet = "Main St" })).PremisesStreet);
        var invoice = Guid.NewGuid();
        // The amount keeps its dot decimal and follows the invoice guid at the end of the URL.
        Assert.EndsWith($"invoiceGuid={invoice}&amount=1250.5", (await app.Get<ePayPolicyManager>().GetPaymentUrl(1250.5m, invoice))!.PaymentUrl);
        Assert.Contains("test=true", (await app.Get<ePayPolicyManager>().GetTestPaymentUrl())!.PaymentUrl);
    }

    [Fact]
    public async Task Kato_presentation()
    {
        using var app = new TestApp();
        await app.SignIn();
        var (p1, p2, invite) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        // Only p1's quote options set the Review scenario, and the assertion below reads it back.
        app.Put("KatoQuoteOptionsModel", new KatoQuoteOptionsModel { PolicyProspectGuid = p1, CarrierSummaryScenario = KatoCarrierSummaryScenarioEnum.Review },
            new KatoQuoteOptionsModel { PolicyProspectGuid = p2 });
        app.Put("KatoTableOfContentModel", new KatoTableOfContentModel { PolicyProspectGuid = p2, PrimaryRep = new Employee { EmployeeName = "Erin" } });
        app.Put("KatoInsuredModel", new KatoInsuredModel { InviteLinkGuid = invite });
        app.Put("NearestNeighbor", new NearestNeighbor { PolicyProspectGuid = p1, Premium = 900m }, new NearestNeighbor { PolicyProspectGuid = p1, Premium = 1100m });
        var kato = app.Get<KatoManager>();
        Assert.Equal(KatoCarrierSummaryScenarioEnum.Review, (await kato.QuoteOptions(p1)).CarrierSummaryScenario);
        Assert.Equal("Erin", (await kato.GetTableOfContent(p2)).PrimaryRep.EmployeeName);
        Assert.Equal(invite, (await kato.GetForInsured(invite, 2)).InviteLinkGuid);
        Assert.Equal(invite, (await kato.GetForInsuredSimplified(invite)).InviteLinkGuid);
        // Neighbors come back in the order seeded, 900 then 1100.
        Assert.Equal(new[] { 900m, 1100m }, (await app.Get<NearestNeighborManager>().GetNeighbors(p1)).Select(n => n.Premium));

        var (k1, k2) = (Guid.NewGuid(), Guid.NewGuid());
        // Each save call returns a selection carrying the content guid it was given.
        Assert.Equal(k1, (await kato.SaveQuoteSelections(k1, [Guid.NewGuid(), Guid.NewGuid()])).KatoSelectedContentGuid);
        Assert.Equal(k2, (await kato.SaveBindCoverageSelection(k2, [Guid.NewGuid()])).KatoSelectedContentGuid);
        Assert.Equal(k1, (await kato.SaveSelection(k1, true, false, 12)).KatoSelectedContentGuid);
        Assert.True(await kato.UpdateSelectedOptions(k2, "{\"selected\":[1,2]}"));

        // An unknown prospect gives quote options with an empty guid, and p2, with no neighbors
        // seeded, gives an empty list.
        Assert.Equal(Guid.Empty, (await kato.QuoteOptions(Guid.NewGuid())).PolicyProspectGuid);
        Assert.Empty(await app.Get<NearestNeighborManager>().GetNeighbors(p2));
    }

    [Fact]
    public async Task Pathfinder()
    {
        using var app = new TestApp();
        await app.SignIn();
        var recordings = app.Get<PathfinderRecordingManager>();
        var (agent, r1, r2) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await recordings.AddPathRecording(new PathRecording { PathRecordingGuid = r1, AgentGuid = agent }));
        Assert.True(await recordings.AddPathRecording(new PathRecording { PathRecordingGuid = r2, AgentGuid = agent }));
        // Archiving r2 still leaves it in the agent's list and in the full list, both of which
        // count two.
        Assert.True(await recordings.ArchivePathRecording(new PathRecording { PathRecordingGuid = r2, AgentGuid = agent }));
        Assert.Equal(new[] { r1, r2 }, (await recordings.GetAllRecordingsByAgent(agent)).Select(r => r.PathRecordingGuid));
        Assert.Equal(agent, (await recordings.GetRecording(r1)).AgentGuid);
        Assert.Equal(2, (await recordings.GetAllRecordings()).Count());
        Assert.Empty(await recordings.GetAllRecordingsByAgent(Guid.NewGuid()));

        var (campaign, set, cob) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        app.Put("PathfinderCampaign", new PathfinderCampaign { PathfinderCampaignGuid = campaign });
        app.Put("PathfinderModuleSet", new PathfinderModuleSet { PathfinderModuleSetGuid = Guid.NewGuid() }, new PathfinderModuleSet { PathfinderModuleSetGuid = set });
        // Both situations share the class of business, so listing by it returns 4 and 5.
        app.Put("PathfinderSituation", new PathfinderSituation { PathfinderSituationId = 4, CobGuid = cob }, new PathfinderSituation { PathfinderSituationId = 5, CobGuid = cob });
        // Only situation 5 is linked to the class of business, so Get(cob, 4) yields an empty
        // result.
        app.Put("PathfinderModuleSetCobSituation", new PathfinderModuleSetCobSituation { ClassOfBusinessGuid = cob, PathfinderSituationId = 5 });
        app.Put("Preference", new Preference { PreferenceSetId = 1 }, new Preference { PreferenceSetId = 2 });
        Assert.Equal(campaign, (await app.Get<PathfinderCampaignManager>().GetPathfinderCampaignAsync(campaign)).PathfinderCampaignGuid);
        Assert.Equal(set, (await app.Get<PathfinderModuleSetManager>().GetPathfinderModuleSet(set)).PathfinderModuleSetGuid);
        Assert.Equal(set, (await app.Get<PathfinderModuleSetManager>().GetPathfinderModuleSetAsync(set)).PathfinderModuleSetGuid);
        Assert.Equal(new[] { 4, 5 }, (await app.Get<PathfinderSituationManager>().GetAllSituationsByCob(cob)).Select(s => s.PathfinderSituationId));
        Assert.Equal(cob, (await app.Get<ModuleSetCobSituationManager>().Get(cob, 5)).ClassOfBusinessGuid);
        Assert.Equal(Guid.Empty, (await app.Get<ModuleSetCobSituationManager>().Get(cob, 4)).ClassOfBusinessGuid);
        // Of the two seeded preference sets, set 1 is returned as current.
        Assert.Equal(1, (await app.Get<PreferenceManager>().GetCurrentSet()).PreferenceSetId);
        Assert.Equal(2, (await app.Get<PreferenceManager>().GetPreferenceById(2)).PreferenceSetId);
    }
}
