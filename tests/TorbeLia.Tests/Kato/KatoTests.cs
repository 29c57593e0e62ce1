// The market summary and the Kato presentation, through the components as the program joins them.
using Bunit;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TorbeLia.Components;
using TorbeLia.Components.Kato;
using TorbeLia.Shared;
using TorbeLia.Tests.Managers;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Flex;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.News;
using ZenvotraApi.Shared.Policy;

namespace TorbeLia.Tests.Kato;

/// <summary>
/// Each test builds its own signed-in TestApp and hands model records to Put. It renders a
/// component with bUnit and waits out the component's loading with WaitForAssertion. Then it checks
/// markup, navigation and the recorded JS interop calls.
/// </summary>
public class KatoTests
{
    /// <summary>
    /// Created once, when the class is first used, so every test in this class uses the same guid.
    /// </summary>
    static readonly Guid P = Guid.NewGuid();
    /// <summary>
    /// A single claim example whose name, Tank leak, the coverage and risk management tests look
    /// for in markup.
    /// </summary>
    static readonly List<ClaimsTemplate> Claims = [new() { Id = 1, DataTarget = "#c1", TemplateName = "Tank leak", ClaimTemplateClean = "A fitting leaked." }];

    /// <summary>
    /// Sign-in is awaited before the app is returned, and the caller disposes the app through
    /// using.
    /// </summary>
    static async Task<TestApp> SignedIn()
    {
        var app = new TestApp();
        await app.SignIn();
        return app;
    }

    /// <summary>
    /// The anchors are fetched when this is called, so after a re-render it must be called again to
    /// see new markup.
    /// </summary>
    static IEnumerable<AngleSharp.Dom.IElement> Links<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("a").Where(a => a.TextContent.Contains(text));

    /// <summary>
    /// The answers are saved under a new response guid first. That guid is then set on the rating
    /// before the rating is stored, so the rating and its answers share one key. The guid is
    /// returned for use as the component's FlexResponseGuid.
    /// </summary>
    static async Task<Guid> Rating(TestApp app, bool cleared, FlexRating rating, params FlexAnswer[] answers)
    {
        var frg = Guid.NewGuid();
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState",
            new { flexResponseGuid = frg, answers = new { isCleared = cleared, flexAnswers = answers } });
        rating.FlexResponseGuid = frg;
        await app.Api.Store<FlexRating>("FlexRating/GenerateSelectedOptions", rating);
        return frg;
    }

    /// <summary>
    /// The invoice total is the premium plus 35, so a 1000 option has an invoice total of 1035.
    /// </summary>
    static FlexOption Option(string carrier, string deductible, decimal premium) =>
        new() { CarrierName = carrier, LimitLabel = "$1M/$1M", DeductibleLabel = deductible, OptionPremium = premium, InvoiceTotal = premium + 35 };

    [Fact]
    public async Task Market_summary_filters_fills_the_cart_and_generates_quotes()
    {
        using var app = await SignedIn();
        var frg = await Rating(app, true, new FlexRating { BasePremium = 1000, Options = [Option("Acme", "$10K", 1000), Option("Acme", "$25K", 900), Option("Beta", "$10K", 1100)] });
        var page = app.Render<NewMarketSummaryComponent>(p => p.Add(c => c.FlexResponseGuid, frg));
        // The three options name two carriers, and two headings are expected.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("h3").Count));
        // The first table starts with one row although its carrier has two options, because the
        // deductible dropdown narrows it. Choosing All shows both rows.
        Assert.Single(page.FindAll("tbody")[0].QuerySelectorAll("tr"));
        await page.InvokeAsync(() => page.FindAll("#deductiblesDropdown")[0].Change("All"));
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody")[0].QuerySelectorAll("tr").Length));
        await page.InvokeAsync(() => page.FindAll("button").First(b => b.TextContent == "Add Option").Click());
        // A single click on Add Option is expected to leave two entries in the cart list.
        Assert.Equal(2, page.FindAll(".list-group-item").Count);
        await page.FindAll("button").First(b => b.TextContent.Contains("Generate Quotes")).ClickAsync(new MouseEventArgs());
        // Generating quotes navigates to the pulse page, and the test allows up to five seconds
        // for it.
        page.WaitForAssertion(() => Assert.EndsWith("/pulse", app.Get<NavigationManager>().Uri), TimeSpan.FromSeconds(5));
        var saved = await app.Get<TorbeLia.Managers.FlexRatingManager>().GetPricing(frg);
        // The saved pricing keeps the deductible labels in this order, and the saved answers gain
        // ShowCERC set to False.
        Assert.Equal(["$10K", "$25K"], saved!.Options.Select(o => o.DeductibleLabel));
        var answers = (await app.Get<TorbeLia.Managers.FlexResponseSaveStateManager>().GetFlexResponseSaveState(frg)).Answers.FlexAnswers;
        Assert.Equal("False", answers.Single(a => a.QuestionDataName == "ShowCERC").Answer);
    }

    [Fact]
    public async Task Market_summary_chooser_prospect_and_referral()
    {
        using var app = await SignedIn();
        // Two insureds share one name, address and zip, and the answers below carry the same
        // values, so the summary finds both.
        app.Put("Insured", new Insured { InsuredGuid = Guid.NewGuid(), Name = "Twin", Address = "1 Main", ZipCode = "12345" },
            new Insured { InsuredGuid = Guid.NewGuid(), Name = "Twin", Address = "1 Main", ZipCode = "12345" });
        var asked = await Rating(app, false, new FlexRating { PolicyProspectGuid = P, BasePremium = 1000, Options = [Option("Acme", "$10K", 1000)] },
            new FlexAnswer { QuestionDataName = "InsuredName", Answer = "Twin" }, new FlexAnswer { QuestionDataName = "InsuredAddress1", Answer = "1 Main" },
            new FlexAnswer { QuestionDataName = "InsuredZip", Answer = "12345" });
        var page = app.Render<NewMarketSummaryComponent>(p => p.Add(c => c.FlexResponseGuid, asked));
        // The expected chooser has two options, one for each matching insured.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("option").Count));
        Assert.Contains("Multiple insureds were found", page.Markup);
        // Picking the second option leads to the kato route for the rating's PolicyProspectGuid.
        await page.InvokeAsync(() => page.Find("select").Change(page.FindAll("option")[1].GetAttribute("value")));
        page.WaitForAssertion(() => Assert.EndsWith($"/kato/{P}", app.Get<NavigationManager>().Uri));

        // A cleared rating with no options but with Diagnostics is expected to render as a
        // referral carrying that text.
        var none = await Rating(app, true, new FlexRating { Diagnostics = "Too many tanks" });
        var referral = app.Render<NewMarketSummaryComponent>(p => p.Add(c => c.FlexResponseGuid, none));
        referral.WaitForAssertion(() => Assert.Contains("Referral: Too many tanks", referral.Markup));
    }

    [Fact]
    public async Task Kato_index_shows_the_rep_saves_the_contact_and_goes_on()
    {
        using var app = await SignedIn();
        // The primary rep on this model supplies the heading, the mailto link and the phone number
        // checked below.
        app.Put("KatoTableOfContentModel", new KatoTableOfContentModel { PolicyProspectGuid = P, PrimaryRep = new Employee { EmployeeName = "Rita", Login = "rita@z.test", PhoneNumber = "555-0199" } });
        var page = app.Render<KatoIndexComponent>(p => p.Add(c => c.PolicyProspectGuid, P));
        page.WaitForAssertion(() => Assert.Contains("Rita", page.Find("h3.text-start").TextContent));
        Assert.Equal("mailto:rita@z.test", page.Find("a[href^=mailto]").GetAttribute("href"));
        Assert.Contains("555-0199", page.Markup);
        var agents = app.Get<TorbeLia.Managers.AgentManager>();
        // The rep is expected to be saved as the signed-in account's best broker contact, so the
        // test waits until the agent manager reports it rather than checking once.
        await TestApp.Until(async () => (await agents.GetAgentForPathfinder(app.UserAuth.CurrentUser.AccountGuid)).BestBrokerContact?.EmployeeName == "Rita");
        // Here the Quote Options icon lacks the active class, unlike the Learn More icon after
        // navigating to that page.
        Assert.Equal("kato-nav-icon", page.Find("a[href^='/Kato/QuoteOptions']").ClassName);
        await page.InvokeAsync(() => page.Find("a.split-button").Click());
        Assert.EndsWith($"/Kato/QuoteOptions/{P}", app.Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task Quote_options_table_downloads_and_benchmark()
    {
        using var app = await SignedIn();
        var empty = Guid.NewGuid();
        // The first model, for P, has a single carrier summary, option and contingency document.
        // The second is empty, under another guid, for the no-options case.
        app.Put("KatoQuoteOptionsModel", new KatoQuoteOptionsModel { PolicyProspectGuid = P, CarrierSummaryScenario = KatoCarrierSummaryScenarioEnum.Review, CarrierSummaries = [new KatoCarrierSummaryModel {
                CarrierName = "Acme Specialty", HeaderLength = 2, FoundLegitDoc = true, QuotePdf = new DocInfo { DocName = "Quote.pdf", Path = "p/Quote.pdf" },
                CoverageEvaluationPdf = new DocInfo { DocName = "CE.pdf", Path = "p/CE.pdf" },
                Options = [new() { Letter = "A", CarrierSubmissionOptionGuid = Guid.NewGuid(), Commission = "15%" }],
                Contingencies = [new() { ToggleId = "#t1", Contingency = "Tank list", Doc = new DocInfo { DocName = "Tanks.txt", StreamData = [1] } }] }] },
            new KatoQuoteOptionsModel { PolicyProspectGuid = empty });
        // Four benchmark premiums are given, but the graph is expected to hold only 900, 1000 and
        // 1200. The first point takes its name from its Tag.
        app.Put("NearestNeighbor", new NearestNeighbor { PolicyProspectGuid = P, Premium = 900, Tag = "Your price" },
            new NearestNeighbor { PolicyProspectGuid = P, Premium = 1000 }, new NearestNeighbor { PolicyProspectGuid = P, Premium = 1200 }, new NearestNeighbor { PolicyProspectGuid = P, Premium = 1500 });
        var page = app.Render<QuoteOptionsComponent>(p => p.Add(c => c.PolicyProspectGuid, P));
        page.WaitForAssertion(() => Assert.Contains("Acme Specialty", page.Markup));
        Assert.Contains("Commission", page.Markup);
        Assert.Equal([900d, 1000d, 1200d], page.Instance.GraphData.Select(d => d.Amount));
        Assert.Equal("Your price", page.Instance.GraphData[0].Name);
        Assert.Contains("Tank list", page.Markup);
        // Three downloads in order: the contingency document carried as bytes, then the quote and
        // the coverage evaluation carried as paths.
        await Links(page, "Tank list").First().ClickAsync(new MouseEventArgs());
        await Links(page, "Download Quote").First().ClickAsync(new MouseEventArgs());
        await Links(page, "Download Coverage Evaluation").First().ClickAsync(new MouseEventArgs());
        // StartsWith accepts any interop identifier that begins with downloadFile, and the second
        // argument is the file name, so the names follow click order.
        Assert.Equal(["Tanks.txt", "Quote.pdf", "CE.pdf"], app.JSInterop.Invocations.Where(i => i.Identifier.StartsWith("downloadFile")).Select(i => (string)i.Arguments[1]!));

        var none = app.Render<QuoteOptionsComponent>(p => p.Add(c => c.PolicyProspectGuid, empty));
        none.WaitForAssertion(() => Assert.Contains("No quote options available.", none.Markup));
        // An empty model also leaves the graph data empty.
        none.WaitForAssertion(() => Assert.Empty(none.Instance.GraphData));
    }

    [Fact]
    public async Task Dcat_and_coverage_considerations_for_tank_and_cpl()
    {
        using var app = await SignedIn();
        var cpl = Guid.NewGuid();
        app.Put("KatoDCATAnalysisModel", new KatoDCATAnalysisModel { PolicyProspectGuid = P, HasDcat = true, DcatCompanionLink = "https://x.test/c", Dcat = new DocInfo { DocName = "DCAT.pdf", Path = "p/DCAT.pdf" } });
        // The model for P carries tank considerations, while the one for the second guid carries
        // none and serves as the CPL case.
        app.Put("KatoCoverageConsiderationsModel", new KatoCoverageConsiderationsModel { PolicyProspectGuid = P, TankCoverageConsiderations = new KatoTankCoverageConsiderationsModel {
                EroDocs = [new DocInfo { DocName = "ERO.pdf", Path = "p/ERO.pdf" }], ClaimsExamples = Claims, ConsultantName = "Cody", ConsultantPhone = "555-0111" } },
            new KatoCoverageConsiderationsModel { PolicyProspectGuid = cpl });
        var dcat = app.Render<DCATAnalysisComponent>(p => p.Add(c => c.PolicyProspectGuid, P));
        dcat.WaitForAssertion(() => Assert.Contains("Download DCAT", dcat.Markup));
        await dcat.Find("a.download-dcat").ClickAsync(new MouseEventArgs());
        var tank = app.Render<CoverageConsiderationsComponent>(p => p.Add(c => c.PolicyProspectGuid, P));
        tank.WaitForAssertion(() => Assert.Contains("Tank leak", tank.Markup));
        Assert.Contains("Cody", tank.Markup);
        await Links(tank, "ERO.pdf").First().ClickAsync(new MouseEventArgs());
        // Here the identifier must equal downloadFile exactly, and the DCAT and ERO names arrive
        // in click order.
        Assert.Equal(["DCAT.pdf", "ERO.pdf"], app.JSInterop.Invocations.Where(i => i.Identifier == "downloadFile").Select(i => (string)i.Arguments[1]!));
        var plain = app.Render<CoverageConsiderationsComponent>(p => p.Add(c => c.PolicyProspectGuid, cpl));
        // Without tank considerations the page shows the Project vs. Annual text and no claim
        // examples.
        plain.WaitForAssertion(() => Assert.Contains("Project vs. Annual", plain.Markup));
        Assert.DoesNotContain("Tank leak", plain.Markup);
    }

    [Fact]
    public async Task Risk_management_for_tank_and_cpl_and_a_failed_download()
    {
        using var app = await SignedIn();
        var cpl = Guid.NewGuid();
        app.Put("KatoRiskManagementModel", new KatoRiskManagementModel { PolicyProspectGuid = P, TankRiskManagmentModel = new KatoTankRiskManagementModel {
                MitigationChecklist = "https://x.test/m", AstPpp = "https://x.test/a", StateUSTCleanup = "https://x.test/s", UstOandMPlans = "https://x.test/u",
                SpccPlans = "https://x.test/sp", SystemCompatibilityContents = "https://x.test/sc", PeiUstInspectionChecklist = "https://x.test/p" } },
            new KatoRiskManagementModel { PolicyProspectGuid = cpl, CplRiskManagmentModel = new KatoCplRiskManagementModel {
                InsuredStories = [new() { Title = "A spill", StoryText = "<b>bold</b>" }], ClaimsExamples = Claims, PppDoc = new DocInfo { DocName = "PPP.pdf", Path = "p/PPP.pdf", SourceGuid = cpl } } });
        var tank = app.Render<RiskManagementComponent>(p => p.Add(c => c.PolicyProspectGuid, P));
        tank.WaitForAssertion(() => Assert.Contains("Maintenance", tank.Markup));
        Assert.Equal(["m", "a", "s", "u", "sp", "sc", "p"], tank.FindAll("a[href^='https://x.test/']").Select(a => a.GetAttribute("href")![15..]));

        // From here on, every downloadFile call throws a JSException, which drives the
        // failed-download path.
        app.JSInterop.SetupVoid("downloadFile", _ => true).SetException(new JSException("blocked"));
        // The component is rendered inside MainLayout, where the test looks for the error alert.
        // The fragment builds the component with the second guid as PolicyProspectGuid.
        var layout = app.Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent<RiskManagementComponent>(0); b.AddAttribute(1, "PolicyProspectGuid", cpl); b.CloseComponent(); })));
        layout.WaitForAssertion(() => Assert.Contains("PPP.pdf", layout.Markup));
        // Story text is expected as raw HTML rather than escaped.
        Assert.Contains("<b>bold</b>", layout.Markup);
        Assert.Contains("Tank leak", layout.Markup);
        await Links(layout, "PPP.pdf").First().ClickAsync(new MouseEventArgs());
        // The blocked download is expected to show as a danger alert naming the PPP download.
        layout.WaitForAssertion(() => Assert.Contains("PPP Download error", layout.Find(".alert-danger").TextContent));
        // The Next link leads to Learn More for the same guid.
        Assert.EndsWith($"/Kato/LearnMore/{cpl}", Links(layout, "Next").First().GetAttribute("href"));
    }

    [Fact]
    public async Task Learn_more_shows_the_three_newest_articles()
    {
        using var app = await SignedIn();
        // Four articles are published on the 15th of months 1 to 4. Each guid ends in its month's
        // digit, so links can be matched to dates.
        app.Put("KatoLearnMoreModel", new KatoLearnMoreModel { PolicyProspectGuid = P, OnlineArticles = Enumerable.Range(1, 4)
            .Select(m => new OnlineArticle { OnlineArticleGuid = new Guid($"cccccccc-0000-4000-8000-00000000000{m}"), PublishedDateZoned = new DateTimeOffset(2024, m, 15, 0, 0, 0, TimeSpan.Zero) }).ToList() });
        // Navigating first makes the current address the Learn More page, which the active class
        // checked last relies on.
        app.Get<NavigationManager>().NavigateTo($"/Kato/LearnMore/{P}");
        var page = app.Render<KatoLearnMoreComponent>(p => p.Add(c => c.PolicyProspectGuid, P));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(".kato-list a").Count));
        // Only the three newest are expected, newest first: the last href characters read 4, 3 and
        // 2, so the January article is dropped.
        Assert.Equal(["4", "3", "2"], page.FindAll(".kato-list a").Select(a => a.GetAttribute("href")![^1..]));
        Assert.Equal("kato-nav-icon active", page.Find("a[href^='/Kato/LearnMore']").ClassName);
    }
}
