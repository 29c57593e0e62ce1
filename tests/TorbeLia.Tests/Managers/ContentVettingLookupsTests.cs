// Purposes "news, marketing & events", "games, bingo & puzzles", "documents & e-mail", "vetting & coverage verification",
// "lookups" and "logging".
using System.Text;
using TorbeLia.Managers;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Coverage;
using ZenvotraApi.Shared.Doc;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Logging;
using ZenvotraApi.Shared.Mail;
using ZenvotraApi.Shared.Marketing;
using ZenvotraApi.Shared.News;
using ZenvotraApi.Shared.Vetting;

namespace TorbeLia.Tests.Managers;

/// <summary>
/// Each test creates and disposes its own TestApp and signs in before resolving managers; counts
/// such as the two games from GetAllGames rely on that app starting with none of the test's
/// records.
/// </summary>
public class ContentVettingLookupsTests
{
    [Fact]
    public async Task News_marketing_and_events()
    {
        using var app = new TestApp();
        await app.SignIn();
        var (agent, account, a1, a2) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        // No manager call here creates articles, so both are put into the store directly; they
        // share one agent and publish location 2 and differ only in publish type, 1 and 3.
        app.Put("OnlineArticle", new OnlineArticle { OnlineArticleGuid = a1, AgentGuid = agent, PublishType = 1, PublishLocation = (PublishLocationEnum)2 },
            new OnlineArticle { OnlineArticleGuid = a2, AgentGuid = agent, PublishType = 3, PublishLocation = (PublishLocationEnum)2 });
        var articles = app.Get<OnlineArticleManager>();
        Assert.Equal(a2, (await articles.GetArticle(a2))!.OnlineArticleGuid);
        // GetForPathfinder returns every article of the agent, so both seeded articles count.
        Assert.Equal(2, (await articles.GetForPathfinder(agent))!.Count());
        // Only a2 has publish type 3, so the type filter must return exactly that one.
        Assert.Equal(a2, Assert.Single((await articles.GetOnlineArticlesByPublishType(3))!).OnlineArticleGuid);
        var viewed = app.Get<OnlineArticleViewedManager>();
        // After this account views a1, a2 is its only unread article at location 2.
        await viewed.CreateOnlineArticleViewEntry(account, a1);
        Assert.Equal(a2, Assert.Single((await articles.GetUnreadOnlineNewsArticles(account, (PublishLocationEnum)2))!).OnlineArticleGuid);
        // Clearing unread notifications for location 2 marks the remaining a2 as read, so the same
        // query then comes back empty.
        await viewed.ClearUnReadNotificationsByPublishLocation(account, 2);
        Assert.Empty((await articles.GetUnreadOnlineNewsArticles(account, (PublishLocationEnum)2))!);
        // A new account has viewed nothing, so both articles are unread for it; views and clears
        // are kept per account.
        Assert.Equal(2, (await articles.GetUnreadOnlineNewsArticles(Guid.NewGuid(), (PublishLocationEnum)2))!.Count());
        // An unknown guid yields an article with an empty guid rather than null; the assertion
        // would throw on null.
        Assert.Equal(Guid.Empty, (await articles.GetArticle(Guid.NewGuid()))!.OnlineArticleGuid);

        var events = app.Get<WebEventManager>();
        // SaveRequest reports success even for an empty view model.
        Assert.True(await events.SaveRequest(new WebEventOnDemandViewModel()));
        Assert.NotNull(await events.GetWebEventsAsync());
    }

    [Fact]
    public async Task Games_bingo_and_puzzles()
    {
        using var app = new TestApp();
        await app.SignIn();
        var games = app.Get<GameManager>();
        var (g1, g2, invite) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        // Only g1 carries the invite link; the invite lookups below depend on that.
        Assert.True(await games.AddGame(new Game { GameGuid = g1, InviteLinkGuid = invite, GameStateId = 1, GameTypeId = 2 }));
        Assert.True(await games.AddGame(new Game { GameGuid = g2, GameStateId = 1, GameTypeId = 3 }));
        // The update moves g2 from state 1 to 2, which leaves g1 as the only game in state 1.
        Assert.True(await games.UpdateGame(new Game { GameGuid = g2, GameStateId = 2, GameTypeId = 3 }));
        Assert.Equal(2, (await games.GetGameByGuid(g2))!.GameStateId);
        Assert.Equal(g1, Assert.Single((await games.GetByGameState(1))!).GameGuid);
        Assert.Equal(g2, Assert.Single((await games.GetByGameType(3))!).GameGuid);
        Assert.Equal(g1, Assert.Single((await games.GetGameByInviteLink(invite))!).GameGuid);
        Assert.Equal(2, (await games.GetAllGames())!.Count());
        // The home page model echoes the invite guid and holds only the games with that invite,
        // here g1 alone.
        var home = await games.GetHomePageModel(invite);
        Assert.Equal((invite, g1), (home!.InviteLinkGuid, Assert.Single(home.Games).GameGuid));
        // A game type that no game has gives an empty list, not null.
        Assert.Empty((await games.GetByGameType(9))!);

        var players = app.Get<BingoPlayerManager>();
        var (p1, p2) = (Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await players.AddBingoPlayer(new BingoPlayer { BingoPlayerGuid = p1, GameGuid = g1, Name = "Ann Lee" }));
        Assert.True(await players.AddBingoPlayer(new BingoPlayer { BingoPlayerGuid = p2, GameGuid = g1, Name = "Bo Park" }));
        // The update replaces the stored name by player guid, so the read below sees "Bob Park".
        Assert.True(await players.UpdateBingoPlayer(new BingoPlayer { BingoPlayerGuid = p2, GameGuid = g1, Name = "Bob Park" }));
        Assert.Equal("Bob Park", (await players.GetBingoPlayer(p2))!.Name);
        // The lower-case "ann" matches "Ann Lee" and not "Bob Park", so the name search ignores
        // case.
        Assert.Equal(p1, Assert.Single((await players.GetByNameSearch("ann"))!).BingoPlayerGuid);
        Assert.Equal(2, (await players.GetByGame(g1))!.Count());

        var cards = app.Get<GameCardManager>();
        var (c1, c2) = (Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await cards.AddGameCard(new GameCard { GameCardGuid = c1, GameGuid = g1, BingoPlayerGuid = p1 }));
        Assert.True(await cards.AddGameCard(new GameCard { GameCardGuid = c2, GameGuid = g1, BingoPlayerGuid = p2 }));
        // Cards are found by game for both players and by player for p2 alone.
        Assert.Equal(2, (await cards.GetGameCardsByGame(g1)).Count());
        Assert.Equal(c2, Assert.Single(await cards.GetGameCardsByPlayer(p2)).GameCardGuid);
        Assert.Equal(p1, (await cards.GetGameCardByGuid(c1))!.BingoPlayerGuid);
        var tiles = app.Get<GameCardTileManager>();
        var t1 = Guid.NewGuid();
        Assert.True(await tiles.AddGameCardTile(new GameCardTile { GameCardTileGuid = t1, GameCardGuid = c1 }));
        // The second tile uses a fresh guid but the same card, so listing by card c1 counts both
        // tiles.
        Assert.True(await tiles.AddGameCardTile(new GameCardTile { GameCardTileGuid = Guid.NewGuid(), GameCardGuid = c1 }));
        Assert.Equal(2, (await tiles.GetGameCardTilesByGameCard(c1)).Count());
        Assert.Equal(c1, (await tiles.GetGameCardTileByGuid(t1))!.GameCardGuid);
        // The puzzle lookup for today returns an object, not null.
        Assert.NotNull(await app.Get<WordPuzzleManager>().GetWordPuzzleAsync(DateTime.Today));
    }

    [Fact]
    public async Task Documents_and_email()
    {
        using var app = new TestApp();
        await app.SignIn();
        var docs = app.Get<DocManager>();
        var source = Guid.NewGuid();
        // The models carry no DocGuid; each upload is given its own, and the next assertion checks
        // that the two differ.
        var d1 = await docs.UploadDoc(new DocModel { SourceGuid = source, FileName = "logo.png" });
        var d2 = await docs.UploadDoc(new DocModel { SourceGuid = source, FileName = "quote.pdf" });
        Assert.NotEqual(d1!.DocGuid, d2!.DocGuid);
        d2.FileName = "quote-2024.pdf";
        // RenameDoc takes the changed model and returns it with the new name.
        Assert.Equal("quote-2024.pdf", (await docs.RenameDoc(d2))!.FileName);
        // Looking the doc up by source and the new name finds d2, so the rename is stored and not
        // only echoed.
        Assert.Equal(d2.DocGuid, (await docs.GetDocBySourceAndName(source, "quote-2024.pdf"))!.DocGuid);
        Assert.Equal("logo.png", (await docs.GetDocAsync(d1.DocGuid))!.FileName);
        Assert.Equal(2, (await docs.GetAllDocsBySourceGuid(source))!.Count());
        // Of the two docs under this source, the logo lookup returns d1, the one named logo.png.
        Assert.Equal(d1.DocGuid, (await docs.GetAgencyLogoAsync(source))!.DocGuid);
        Assert.NotEmpty((await docs.DownloadFile("logo.png"))!.FileBytes);
        var invoice = Guid.NewGuid();
        // The generated quote doc is filed with the invoice guid as its source guid.
        Assert.Equal(invoice, (await docs.GenerateFederatedQuoteDoc(invoice))!.SourceGuid);
        Assert.Empty((await docs.GetAllDocsBySourceGuid(Guid.NewGuid()))!);

        var files = app.Get<DocInfoManager>();
        var (f1, f2, folder) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await files.AddDocToFileSystem(new DocInfo { DocInfoGuid = f1, SourceGuid = folder, DocName = "a.pdf", StreamData = [1] }));
        Assert.True(await files.AddStreamToFilesystem(new DocInfo { DocInfoGuid = f2, SourceGuid = folder, DocName = "b.pdf", StreamData = [2] }));
        // Only the DocInfoGuid is given to the delete; after it, the lookup by the folder guid
        // returns b.pdf alone.
        await files.DeleteDocAsync(new DocInfo { DocInfoGuid = f1 });
        Assert.Equal("b.pdf", Assert.Single((await files.GetDocInfoByGuid(folder))!).DocName);
        Assert.Single((await files.GetSalesAndMarketingFoldersAndDocs())!);
        // In this setup the PDF's stream data decodes back to the HTML it was given.
        Assert.Equal("<p>Hi</p>", Encoding.UTF8.GetString((await files.CreatePdfFromHtml("hi.pdf", "<p>Hi</p>"))!.StreamData));
        // 5000 copies of the 14-character line plus the 7 characters of the tags make a
        // 70,007-character page.
        var longPage = "<p>" + string.Concat(Enumerable.Repeat("A quote line. ", 5000)) + "</p>"; // longer than an address may be
        // The long page comes back unchanged, so its length is not cut.
        Assert.Equal(longPage, Encoding.UTF8.GetString((await files.CreatePdfFromHtml("long.pdf", longPage))!.StreamData));
        Assert.NotEmpty((await files.CreatePdfFromHtmlAndSave(new DocInfo { SourceGuid = folder, DocName = "c.pdf" }))!.StreamData);
        // The bid summary file name is built from the fifth argument, "Acme".
        Assert.Equal("BidSummary-Acme.pdf", (await files.GenerateBidSummary(Guid.NewGuid(), Guid.NewGuid(), 1200m, 900m, "Acme", Guid.NewGuid()))!.DocName);
        // SendEmail returns the message with the recipient it was given.
        Assert.Equal("ann@example.test", (await app.Get<DirectSendManager>().SendEmail(new DirectSend { ToEmail = "ann@example.test", Subject = "Quote", Body = "<p>Hi</p>" }))!.ToEmail);
    }

    [Fact]
    public async Task Vetting_and_coverage_verification()
    {
        using var app = new TestApp();
        await app.SignIn();
        var evaluators = app.Get<EvaluatorManager>();
        var (e1, e2) = (Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await evaluators.AddEvaluator(new Evaluator { EvaluatorGuid = e1, EvaluatorName = "North" }));
        Assert.True(await evaluators.AddEvaluator(new Evaluator { EvaluatorGuid = e2, EvaluatorName = "South" }));
        // The update renames e2, and the lookup by the new name finds it.
        Assert.True(await evaluators.UpdateEvaluator(new Evaluator { EvaluatorGuid = e2, EvaluatorName = "South East" }));
        Assert.Equal(e2, (await evaluators.GetEvaluatorByName("South East")).EvaluatorGuid);
        Assert.Equal("North", (await evaluators.GetEvaluatorByGuid(e1)).EvaluatorName);
        var users = app.Get<EvaluatorUserManager>();
        var u1 = Guid.NewGuid();
        Assert.True(await users.AddEvaluatorUser(new EvaluatorUser { EvaluatorUserGuid = u1, EvaluatorGuid = e1, EvaluatorUserName = "nia" }));
        Assert.True(await users.AddEvaluatorUser(new EvaluatorUser { EvaluatorUserGuid = Guid.NewGuid(), EvaluatorGuid = e1, EvaluatorUserName = "ola" }));
        Assert.Equal(u1, (await users.GetEvaluatorUserByName("nia")).EvaluatorUserGuid);
        // GetAllByCompany takes the evaluator guid and returns both users added under e1.
        Assert.Equal(2, (await users.GetAllByCompany(e1)).Count());

        var processes = app.Get<ProcessInstanceManager>();
        var (pi1, pi2, assessed) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await processes.AddProcessInstance(new ProcessInstance { ProcessInstanceGuid = pi1, EvaluatorGuid = e1, AssessedGuid = assessed }));
        Assert.True(await processes.AddProcessInstance(new ProcessInstance { ProcessInstanceGuid = pi2, EvaluatorGuid = e1 }));
        // This call moves pi2 from e1 to e2, leaving pi1 as e1's only instance, while the
        // drill-down for pi2 shows e2.
        Assert.True(await processes.UpdateProcessInstanceStatusAndAddHistory(new ProcessInstance { ProcessInstanceGuid = pi2, EvaluatorGuid = e2 }));
        Assert.Equal(pi1, (await processes.GetProcessInstanceByAssessed(assessed)).ProcessInstanceGuid);
        Assert.Equal(pi1, Assert.Single(await processes.GetProcessInstancesByEvaluator(e1)).ProcessInstanceGuid);
        Assert.Equal(e2, (await processes.GetForZenvotraViewDrillDown(pi2)).EvaluatorGuid);
        // An unknown guid gives an instance with an empty guid rather than null.
        Assert.Equal(Guid.Empty, (await processes.GetProcessInstanceByGuid(Guid.NewGuid())).ProcessInstanceGuid);

        var forms = app.Get<ProcessInstanceFormManager>();
        var (f1, f2) = (Guid.NewGuid(), Guid.NewGuid());
        Assert.True(await forms.AddFormsToProcessInstance([new Form { FormGuid = f1 }, new Form { FormGuid = f2 }], pi1));
        // Removal goes by form guid, so only the f2 link remains; its own ProcessInstanceFormGuid
        // then leads back to f2.
        Assert.True(await forms.RemoveFormsFromProcessInstance([f1], pi1));
        var left = Assert.Single(await forms.GetFormsForProcess(pi1));
        Assert.Equal(f2, (await forms.GetProcessInstanceFormByGuid(left.ProcessInstanceFormGuid)).FormGuid);
        var doc = Guid.NewGuid();
        Assert.True(await app.Get<ProcessInstanceDocManager>().AddProcessInstanceDoc(new ProcessInstanceDoc { ProcessInstanceGuid = pi1, DocGuid = doc }));
        // The doc link is found again by the pair of process instance guid and doc guid.
        Assert.Equal(doc, (await app.Get<ProcessInstanceDocManager>().GetProcessInstanceDocByGuids(pi1, doc)).DocGuid);

        var vetting = app.Get<VettingProcessManager>();
        // The first quick-create is kept only so that the second one gets ProcessId 2.
        await vetting.VettingProcessQuickCreate(new VettingProcess());
        var created = await vetting.VettingProcessQuickCreate(new VettingProcess());
        Assert.True(await vetting.UpdateVettingProcess(new VettingProcess { ProcessId = created.ProcessId }));
        Assert.Equal(2, (await vetting.GetVettingProcessById(created.ProcessId)).ProcessId);
        // A process id that was never created gives a process with id 0 rather than null.
        Assert.Equal(0, (await vetting.GetVettingProcessById(9)).ProcessId);
        // The report card is built for the given process instance and echoes its guid.
        Assert.Equal(pi1, (await app.Get<ReportCardManager>().BuildReportCardDetails(pi1, true, 4)).ProcessInstanceGuid);

        var group = Guid.NewGuid();
        // Process 2 gets two requirement groups, so one is left after the delete below.
        app.Put("ProcessRequirementGroup", new ProcessRequirementGroup { ProcessId = 2, RequirementGroupGuid = group }, new ProcessRequirementGroup { ProcessId = 2, RequirementGroupGuid = Guid.NewGuid() });
        // Two coverage issues share the group but belong to processes 2 and 3.
        app.Put("CoverageVerifierCoverageIssue", new CoverageVerifierCoverageIssue { ProcessId = 2, RequirementGroupGuid = group }, new CoverageVerifierCoverageIssue { ProcessId = 3, RequirementGroupGuid = group });
        app.Put("FormCoverageIssue", new FormCoverageIssue { FormNumber = "CG 00 01" }, new FormCoverageIssue { FormNumber = "CG 20 10" }, new FormCoverageIssue { FormNumber = "IL 00 17" });
        var requirementGroups = app.Get<ProcessRequirementGroupManager>();
        Assert.True(await requirementGroups.DeleteProcessRequirementGroupAndChildren(2, group));
        Assert.Single(await requirementGroups.GetProcessRequirementGroupsByProcess(2));
        // After the delete, the lookup by group still counts both seeded coverage issues, and the
        // next line narrows them to process 3's one.
        Assert.Equal(2, (await app.Get<CoverageIssueManager>().GetForCoverageVerifierByRequirementGroup(group))!.Count());
        Assert.Single((await app.Get<CoverageIssueManager>().GetForCoverageVerifierByProcessAndRequirementGroup(3, group))!);
        // Two of the three seeded form numbers are asked for and two come back; a number that was
        // not seeded yields an empty list.
        Assert.Equal(2, (await app.Get<FormCoverageIssueManager>().GetByFormNumbers(["CG 00 01", "IL 00 17"]))!.Count());
        Assert.Empty((await app.Get<FormCoverageIssueManager>().GetByFormNumbers(["XX 99"]))!);
    }

    [Fact]
    public async Task Lookups()
    {
        using var app = new TestApp();
        await app.SignIn();
        // Fixed values keep the empty result of the "999" NAICS lookup below from depending on
        // random GUID text.
        var (roofing, fuel) = (Guid.Parse("c0b00000-0000-4000-8000-000000000001"), Guid.Parse("c0b00000-0000-4000-8000-000000000002")); // no "999" in them
        app.Put("ClassOfBusiness", new ClassOfBusiness { ClassOfBusinessGuid = roofing, CobName = "Roofing", NaicsCode = "238160" },
            new ClassOfBusiness { ClassOfBusinessGuid = fuel, CobName = "Fuel Dealers", NaicsCode = "457210" });
        app.Put("ClaimsTemplate", new ClaimsTemplate { Id = 1, TemplateName = "Auto" }, new ClaimsTemplate { Id = 2, TemplateName = "Property" });
        Assert.Equal(51, (await app.Get<StateManager>().GetAllStates()).Count);
        var cobs = app.Get<ClassOfBusinessManager>();
        // "4572" matches the NAICS code 457210 and not 238160.
        Assert.Equal(fuel, Assert.Single((await cobs.GetAllCobsByNaics("4572"))!).ClassOfBusinessGuid);
        // The lower-case "roof" finds "Roofing", so this search ignores case.
        Assert.Equal(roofing, Assert.Single((await cobs.GetAllCobsBySearchTerm("roof", roofing))!).ClassOfBusinessGuid);
        Assert.Equal(2, (await cobs.GetCobsForMiniSurvey())!.Count);
        Assert.Empty((await cobs.GetAllCobsByNaics("999"))!);
        // Templates come back in the order seeded, Auto then Property.
        Assert.Equal(new[] { "Auto", "Property" }, (await app.Get<ClaimsTemplateManager>().GetForFrontEnd())!.Select(t => t.TemplateName));
        // With no categories seeded the result is an empty list, not null.
        Assert.Empty((await app.Get<CategoryManager>().GetAllCategories())!);
    }

    [Fact]
    public async Task Logging()
    {
        using var app = new TestApp();
        await app.SignIn();
        var errors = app.Get<ErrorLogManager>();
        var id1 = await errors.AddErrorLogAsync(new ErrorLog { Error = "first", ErrorSource = "Flex" });
        var id2 = await errors.AddErrorLogAsync(new ErrorLog { Error = "second", ErrorSource = "Flex" });
        // Each insert returns a positive id that is larger than the one before.
        Assert.True(id1 > 0 && id2 > id1);
        var versions = app.Get<DesktopSoftwareVersionManager>();
        await versions.AddLog(new DesktopSoftwareVersion { DesktopSoftwareId = 7, MachineName = "desk-1" });
        var added = await versions.AddLog(new DesktopSoftwareVersion { DesktopSoftwareId = 7, MachineName = "desk-2" });
        Assert.NotEqual(Guid.Empty, added!.DesktopSoftwareVersionGuid);
        // Two logs for software 7 from two machines count as two active users.
        Assert.Equal(2, (await versions.GetActiveUsers(7))!.Count());
        // The version is found by machine name together with the software id.
        Assert.Equal(added.DesktopSoftwareVersionGuid, (await versions.GetUserVersion("desk-2", 7))!.DesktopSoftwareVersionGuid);
        // A software id with no logs gives an empty list.
        Assert.Empty((await versions.GetActiveUsers(8))!);
        Assert.Equal(5, app.Get<DummyManager>().InitializeManagers());
    }
}
