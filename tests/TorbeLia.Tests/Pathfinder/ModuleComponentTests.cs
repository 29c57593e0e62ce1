/*
 * Renders ModuleComponent through TestApp with a PathfinderModuleGroup whose
 * PathfinderModuleTypeId picks what is drawn, and checks the markup for types 0, 1, 2, 4, 5, 6 and
 * 7. Group builds the group and, when no modules are passed, gives it one full-column module;
 * Render passes the group with the optional agent, flex response guid and class of business. Tests
 * that need stored data sign in and store it first through the API or through StoredAgent. Checks
 * that depend on fetched data use WaitForAssertion or WaitForElement, which retry until the markup
 * matches.
 */
using Bunit;
using FlexLibrary;
using FlexLibrary.Models;
using TorbeLia.Components;
using TorbeLia.Managers;
using TorbeLia.Services;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Pathfinder;
using static TorbeLia.Tests.Pathfinder.ReportCardAndFrameTests;

namespace TorbeLia.Tests.Pathfinder;

/// <summary>ModuleComponent given a PathfinderModuleGroup of each type, as a Pathfinder page hands it.</summary>
public class ModuleComponentTests
{
    static PathfinderModuleGroup Group(int type, params PathfinderModule[] modules) =>
        new() { PathfinderModuleTypeId = type, Modules = modules.Length > 0 ? modules.ToList() : [new() { TreeLayout = TreeLayoutEnum.FullColumn }] };

    static IRenderedComponent<ModuleComponent> Render(TestApp app, PathfinderModuleGroup group, Agent? agent = null,
        Guid flexResponseGuid = default, Guid cobGuid = default, string? cobName = null) =>
        app.Render<ModuleComponent>(p => p.Add(m => m.Module, group).Add(m => m.PathFinderAgent, agent)
            .Add(m => m.FlexResponseGuid, flexResponseGuid).Add(m => m.CobGuid, cobGuid).Add(m => m.CobName, cobName));

    /// <summary>The signed-in agent as the Pathfinder page gets it, after storing its broker contacts and phone/e-mail fields.</summary>
    static async Task<Agent> StoredAgent(TestApp app, Action<Agent> change)
    {
        await app.SignIn();
        var agents = app.Get<AgentManager>();
        var agent = await agents.GetAgentForPathfinder(app.UserAuth.CurrentUser.AccountGuid);
        change(agent);
        // Saving the changed agent and reading it again means the component gets what the stored
        // settings return, not the object changed in memory.
        await app.Api.Store<bool>("Agent/UpdateSettings", agent);
        return await agents.GetAgentForPathfinder(app.UserAuth.CurrentUser.AccountGuid);
    }

    [Fact]
    public void Type0_shows_the_module_html_in_its_layout_column()
    {
        using var app = new TestApp();
        var cut = Render(app, Group(0, new PathfinderModule { TreeLayout = TreeLayoutEnum.HalfColumn, ModuleHtml = "<h3>Welcome back</h3>" }));
        // HalfColumn renders as a col-lg-4 col-md-6 cell, and the module html is written as
        // markup, so its h3 is found as an element.
        Assert.Equal("Welcome back", cut.Find("div.col-lg-4.col-md-6 > h3").TextContent);
    }

    [Fact]
    public async Task Type1_shows_the_flex_survey_with_only_the_pages_the_modules_name()
    {
        using var app = new TestApp();
        await app.SignIn();
        var frg = Guid.NewGuid();
        NewFlexPage Page(int n, string title, string dataName) => new() { PageNumber = n, PageTitle = title, DataNamesOnPage = [dataName] };
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState", new FlexResponseSaveState
        {
            FlexResponseGuid = frg,
            Ratings = [new() { CobFactors = [new() { ClassOfBusinessName = "Dry Cleaners" }, new() { ClassOfBusinessName = "Gas Stations" }] }],
            Questions = new() { FlexSurvey = new() {
                NewFlexPages = [Page(3, "Facilities", "Tanks"), Page(1, "Company", "SelectedCob"), Page(2, "Operations", "Employees")],
                FlexQuestions = [new() { DataName = "SelectedCob", QuestionText = "Class of business", DataType = FlexDataTypeEnum.Multiselect, ComboBoxTypeId = 1 },
                    new() { DataName = "Employees", QuestionText = "Employees", DataType = FlexDataTypeEnum.Numeric },
                    new() { DataName = "Tanks", QuestionText = "Tanks", DataType = FlexDataTypeEnum.Numeric }] } },
        });
        // The modules name only pages 1 and 3, so Operations, page 2, gets no tab.
        var group = Group(1, new PathfinderModule { TreeLayout = TreeLayoutEnum.FullColumn, PageToShow = 1 }, new PathfinderModule { PageToShow = 3 });
        var cut = Render(app, group, flexResponseGuid: frg);

        cut.WaitForAssertion(() => Assert.Equal(["Company", "Facilities"], cut.FindAll("#surveyLayoutTab a").Select(a => a.TextContent)));
        // Tab pane ids follow the page numbers, and the pane for page 1, the first shown, is the
        // active one.
        Assert.Equal(["v-pills-1", "v-pills-3"], cut.FindAll(".tab-pane").Select(p => p.Id));
        Assert.Contains("active", cut.Find("#v-pills-1").ClassName);
        Assert.Contains("Class of business", cut.Find("#v-pills-1").TextContent);
    }

    [Fact]
    public async Task Type2_address_book_opens_the_talk_to_someone_modal_with_the_broker_contacts()
    {
        using var app = new TestApp();
        var contacts = Enumerable.Range(1, 4).Select(i => new Employee { EmployeeName = $"Broker {i}", PhoneNumber = $"555-020{i}" }).ToList();
        // Four contacts are stored, but the modal heads only the first three.
        var agent = await StoredAgent(app, a => (a.BestBrokerContact, a.BestBrokerContacts) =
            (new Employee { EmployeeName = "Bea Broker", WebPhotoUrl = "/bea.png", PhoneNumber = "555-0200", Login = "bea@torbelia.test" }, contacts));
        var cut = Render(app, Group(2), agent);

        // The best broker contact fills the card, with the name after the photo and an e-mail link
        // built from its Login.
        Assert.Equal("Bea Broker", cut.Find("img.team-member-image + br + span").TextContent);
        Assert.Equal("mailto:bea@torbelia.test", cut.Find("a[href^=mailto]").GetAttribute("href"));
        // The modal is not rendered until the address book link is clicked.
        Assert.Empty(cut.FindAll(".modal"));
        cut.Find("a:has(.fa-address-book)").Click();
        cut.WaitForAssertion(() => Assert.Equal(["Broker 1", "Broker 2", "Broker 3"], cut.FindAll(".modal table thead td").Select(td => td.TextContent)));
        // The first body cell holds the first contact's phone.
        Assert.Equal("Phone: 555-0201", cut.Find(".modal table tbody td").TextContent);
    }

    [Theory]
    [InlineData("555-0101", "agent@torbelia.test", "555-0101", "agent@torbelia.test")]
    [InlineData(" ", "", "555-0100", "alex@torbelia.test")]
    public async Task Type4_shows_the_agent_contact_direct_phone_else_phone_agent_email_else_alias(string direct, string email, string phone, string shownEmail)
    {
        using var app = new TestApp();
        var agent = await StoredAgent(app, a => (a.DirectPhone, a.AgentEmail) = (direct, email));
        var cut = Render(app, Group(4), agent);
        Assert.Equal("Please reach out to Alex Agent if you have any questions", cut.Find("h4").TextContent);
        Assert.Equal(phone, cut.Find("p.col-auto").TextContent);
        Assert.Equal("mailto:" + shownEmail, cut.Find("a.col-auto").GetAttribute("href"));
    }

    [Fact]
    public async Task Type5_shows_the_market_summary_of_the_flex_response()
    {
        using var app = new TestApp();
        await app.SignIn();
        var frg = Guid.NewGuid();
        // The response has cleared answers and one rating option, so the summary can show only
        // Harbor Mutual.
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState",
            new FlexResponseSaveState { FlexResponseGuid = frg, Answers = new FlexAnswerSet { IsCleared = true } });
        await app.Api.Store<FlexRating>("FlexRating/GenerateSelectedOptions", new FlexRating { FlexResponseGuid = frg, BasePremium = 900m,
            Options = [new() { CarrierName = "Harbor Mutual", LimitLabel = "$1M/$1M", DeductibleLabel = "$10K", OptionPremium = 900m }] });
        var cut = Render(app, Group(5), flexResponseGuid: frg);
        cut.WaitForAssertion(() => Assert.Contains("Harbor Mutual", cut.Find(".col-12 .container").TextContent));
    }

    [Fact]
    public async Task Each_module_load_keeps_one_copy_of_the_surveys_cobs_and_questions()
    {
        using var app = new TestApp();
        await app.SignIn();
        var frg = Guid.NewGuid();
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState", new FlexResponseSaveState { FlexResponseGuid = frg,
            Ratings = [new() { CobFactors = [new() { ClassOfBusinessName = "Dry Cleaners" }] }],
            Questions = new() { FlexSurvey = new() { NewFlexPages = [new() { PageNumber = 1 }], FlexQuestions = [new() { DataName = "Employees" }] } } });
        // Both renders share the app's FlexSurveyState, and the lists below still hold one entry
        // each, so a second load replaces the lists rather than appending to them.
        for (var load = 0; load < 2; load++)
            Render(app, Group(0, new PathfinderModule { ModuleHtml = "<p>Intro</p>", PageToShow = 1 }), flexResponseGuid: frg).WaitForElement("p");
        var state = app.Get<FlexSurveyState>();
        Assert.Equal(["Dry Cleaners"], state.CobList.Select(c => c.ClassOfBusinessName));
        Assert.Equal(["Employees"], state.QuestionList.Select(q => q.DataName));
    }

    [Fact]
    public void Type6_shows_the_videos_in_sort_order()
    {
        using var app = new TestApp();
        // The videos are given with sort orders 2 and 1, and they must appear sorted, with
        // matching sources.
        var module = new PathfinderModule { TreeLayout = TreeLayoutEnum.OneThirdColumn, Videos =
            [new() { SortOrder = 2, VideoTitle = "Second", VideoUrl = "/2.mp4" }, new() { SortOrder = 1, VideoTitle = "First", VideoUrl = "/1.mp4" }] };
        var cut = Render(app, Group(6, module));
        Assert.Equal(["First", "Second"], cut.FindAll("div.col-3 .overlay .title").Select(t => t.TextContent));
        Assert.Equal(["/1.mp4", "/2.mp4"], cut.FindAll("video source").Select(s => s.GetAttribute("src")));
    }

    [Fact]
    public async Task Type7_shows_the_class_of_business_experts_from_the_api()
    {
        using var app = new TestApp();
        await app.SignIn();
        var cob = Guid.NewGuid();
        Seed(app, "CobExperts", new { cobGuid = cob, cobName = "Dry Cleaners", experts = new[] { new Employee { EmployeeName = "Eve Expert", Login = "eve@torbelia.test", PhoneNumber = "555-0300" } } });
        // The heading shows the API's "Dry Cleaners" and not the CobName parameter "Given name".
        var cut = Render(app, Group(7), cobGuid: cob, cobName: "Given name");
        cut.WaitForAssertion(() => Assert.Equal("Dry Cleaners", cut.Find(".kato-content-section h4").TextContent));
        Assert.Contains("Eve Expert", cut.Find(".kato-content-section p").TextContent);
        Assert.Equal("mailto:eve@torbelia.test", cut.Find(".kato-content-section a").GetAttribute("href"));
    }
}
