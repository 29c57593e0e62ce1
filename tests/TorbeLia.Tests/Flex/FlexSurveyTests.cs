// The Flex survey and its BlazorStrap/Blazored.Modal parts, run through the program's registrations
// against the in-process API stand-in, on its sample survey Data/FlexResponseSaveState.json (4 pages: applicant, revenues grid, facilities, renewal only).
using System.Reflection;
using System.Text.Json;
using Blazored.Modal;
using Bunit;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using TorbeLia.Components;
using TorbeLia.Managers;
using TorbeLia.Services;
using ZenvotraApi.Shared;

namespace TorbeLia.Tests.Flex;

/// <summary>
/// Each test stores a fresh copy of the sample survey for G, changed first if the test asks. It
/// then signs in, opens the flex frame and drives the components. Checks read the markup, the
/// survey state or the answers stored by the API.
/// </summary>
public class FlexSurveyTests
{
    /// <summary>
    /// This must be the FlexResponseGuid of exactly one save state in the sample file, or Single in
    /// Survey throws.
    /// </summary>
    static readonly Guid G = Guid.Parse("6f1e2a3b-0000-4000-8000-000000000001");

    /// <summary>
    /// The file is read from the output folder. Web defaults match the camelCase names without
    /// regard to case. Each call deserializes a new copy, so changes made by one test never reach
    /// another.
    /// </summary>
    static FlexResponseSaveState Survey() => JsonSerializer.Deserialize<List<FlexResponseSaveState>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "FlexResponseSaveState.json")),
        new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip })!.Single(s => s.FlexResponseGuid == G);

    static async Task<TestApp> Start(Action<FlexResponseSaveState>? change = null)
    {
        var app = new TestApp();
        var survey = Survey();
        // The change runs on the copy before it is stored, so added questions and blanked answers
        // are what the app loads.
        change?.Invoke(survey);
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState", survey);
        await app.SignIn();
        return app;
    }

    /// <summary>
    /// "Facilities" is also the title of the tab that later tests click.
    /// </summary>
    static IRenderedComponent<CascadingBlazoredModal> Open(TestApp app, string query = "") => app.OpenFlexFrame(G, query, "Facilities");

    static async Task<List<FlexAnswer>> Stored(TestApp app) =>
        (await app.Get<FlexResponseSaveStateManager>().GetFlexResponseSaveState(G)).Answers.FlexAnswers;

    /// <summary>
    /// The row defaults to 0, the top level. The result is null when nothing matches.
    /// </summary>
    static string? Find(List<FlexAnswer> answers, string name, int row = 0) =>
        new FlexSurveyState().FindByQuestion(name, answers, row)?.Answer;

    [Fact]
    public async Task Survey_opens_on_its_first_visible_page_and_the_tabs_and_next_move_between_pages()
    {
        using var app = await Start();
        var cut = Open(app);
        Assert.Contains("Insured name", cut.Markup);
        // The renewal-only page is not visible for this response, so its text must not render.
        Assert.DoesNotContain("Renewal only", cut.Markup);
        // The button is looked up inside the retry because First throws until "Next" has rendered.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Trim() == "Next").Click());
        cut.WaitForAssertion(() => Assert.Contains("Add revenue", cut.Markup));
        cut.FindAll("a").First(a => a.TextContent.Trim() == "Facilities").Click();
        cut.WaitForAssertion(() => Assert.Contains("Tank Facilities Added", cut.Markup));
    }

    [Fact]
    public async Task A_text_question_shows_its_answer_and_saves_what_is_typed()
    {
        using var app = await Start();
        var cut = Open(app);
        // The input is found by its current value, the sample's InsuredName answer.
        var input = cut.FindAll("input").First(i => i.GetAttribute("value") == "Acme Fuel");
        input.Change("Acme Fuel and Oil");
        // The save is asynchronous, so the stored answers are polled until the typed text arrives.
        await TestApp.Until(async () => Find(await Stored(app), "InsuredName") == "Acme Fuel and Oil");
    }

    [Fact]
    public async Task Grid_text_cell_saves_under_the_grid_row_and_the_total_row_sums_the_grid()
    {
        using var app = await Start();
        // The query string opens page 2, the revenues grid. "1,500" appearing means the grid and
        // its total row have rendered.
        var cut = Open(app, "?pageNumber=2");
        cut.WaitForAssertion(() => Assert.Contains("1,500", cut.Markup));
        cut.FindAll("input").First(i => i.GetAttribute("value") == "Retail").Change("Retail shop");
        // The grid cell is stored as CobName under row 1 of the grid answer.
        await TestApp.Until(async () => Find(await Stored(app), "CobName", 1) == "Retail shop");
        // Editing a cell must update the existing top-level CobRevenues answer, not add a second
        // one.
        Assert.Single(await Stored(app), a => a.QuestionDataName == "CobRevenues");
    }

    /// <summary>
    /// Top-level answers with this name and row are returned followed by everything nested under
    /// them.
    /// </summary>
    static IEnumerable<FlexAnswer> Under(List<FlexAnswer> answers, string name, int row) =>
        Flat(answers.Where(a => a.QuestionDataName == name && a.RowNumber == row));

    /// <summary>
    /// The walk is depth-first with each parent before its children. A null ChildAnswers is treated
    /// as empty.
    /// </summary>
    static IEnumerable<FlexAnswer> Flat(IEnumerable<FlexAnswer> answers) =>
        answers.SelectMany(a => new[] { a }.Concat(Flat(a.ChildAnswers ?? [])));

    [Fact]
    public async Task Grid_row_is_added_its_cell_saved_and_the_row_deleted()
    {
        using var app = await Start();
        var cut = Open(app, "?pageNumber=2");
        cut.WaitForAssertion(() => Assert.Contains("1,500", cut.Markup));
        // Text is compared without trimming here, unlike in the FlexButton tests.
        await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent == "Add revenue").Click());
        // Only body rows with a button are counted: the two sample rows plus the new one gives 3.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody.datagrid-tbody > tr:has(button)").Count));
        // The new third row becomes grid row 3, which the lookups below use.
        await cut.InvokeAsync(() => cut.FindAll("tbody.datagrid-tbody > tr:has(button)")[2].QuerySelector("input")!.Change("Marine"));
        // the grid rebuilds its rows from the survey state once the saved answers come back
        await TestApp.Until(async () => await app.Renderer.Dispatcher.InvokeAsync(() => Find(app.Get<FlexSurveyState>().FullAnswerList[G], "CobName", 3)) == "Marine");
        await cut.InvokeAsync(() => cut.FindAll("tbody.datagrid-tbody > tr:has(button)")[2].QuerySelector("button")!.Click());
        // Row 3 disappearing from the stored answers shows the delete reached the API.
        await TestApp.Until(async () => Find(await Stored(app), "CobName", 3) == null);
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody.datagrid-tbody > tr:has(button)").Count));
        // Row 2 keeps its number and value, so deleting row 3 renumbers nothing.
        Assert.Equal("Wholesale", Find(await Stored(app), "CobName", 2));
    }

    [Fact]
    public async Task A_tank_answer_is_sent_under_a_copy_of_its_stored_facility()
    {
        using var app = await Start();
        // The query string opens page 3 at facility row 1.
        var cut = Open(app, "?pageNumber=3&rowNumber=1");
        var state = app.Get<FlexSurveyState>();
        // The state and component are touched only on the renderer's dispatcher.
        await cut.InvokeAsync(() =>
        {
            var facility = state.FullAnswerList[G].Single(a => a.QuestionDataName == "FacilityDetails" && a.RowNumber == 1);
            // The child count is taken first to prove below that building the answer leaves the
            // state's facility unchanged.
            var children = facility.ChildAnswers.Count;
            var sent = cut.FindComponent<FlexComponent>().Instance.BuildAnswerToSend("U-9", 2, 1, state.GetQuestion("TankIdUst"));
            Assert.Equal(("FacilityDetails", 1), (sent.QuestionDataName, sent.RowNumber));
            // The sent facility holds exactly one child, which holds exactly one answer with the
            // new text.
            Assert.Equal("U-9", Assert.Single(Assert.Single(sent.ChildAnswers).ChildAnswers).Answer);
            // The facility is not modified, so the answer was built on a copy.
            Assert.Equal(children, facility.ChildAnswers.Count);
        });
    }

    [Fact]
    public async Task Tanks_are_added_edited_cloned_to_another_facility_and_deleted()
    {
        using var app = await Start();
        var cut = Open(app, "?pageNumber=3&rowNumber=1");
        cut.WaitForAssertion(() => Assert.Contains("U-1", cut.Markup));
        // These are the TankIdUst answers at any depth under one facility row.
        IEnumerable<FlexAnswer> Tanks(List<FlexAnswer> stored, int facility) => Under(stored, "FacilityDetails", facility).Where(a => a.QuestionDataName == "TankIdUst");
        // The button must match its text exactly. nth picks among equal buttons, such as one Edit
        // or Clone per tank.
        async Task Press(string text, int nth = 0) => await cut.InvokeAsync(() => cut.FindAll("button").Where(b => b.TextContent == text).ElementAt(nth).Click());

        await Press("Add UST");
        cut.WaitForAssertion(() => Assert.Contains("Add UST", cut.Find(".modal-title").TextContent));
        await cut.InvokeAsync(() => cut.Find(".modal-body input").Change("U-2"));
        // The tank id is stored while the modal is still open, before Save is pressed.
        await TestApp.Until(async () => Tanks(await Stored(app), 1).Any(a => a.Answer == "U-2"));
        await Press("Save");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal-body")));

        await Press("Edit", 0);
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".modal-body input"), i => i.GetAttribute("value") == "U-1"));
        await cut.InvokeAsync(() => cut.FindAll(".modal-body input").First(i => i.GetAttribute("value") == "U-1").Change("U-1b"));
        await TestApp.Until(async () => Tanks(await Stored(app), 1).Any(a => a.Answer == "U-1b"));
        await Press("Save");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal-body")));

        await Press("Clone", 0);
        // The clone modal's select lists the other facilities.
        cut.WaitForAssertion(() => Assert.Contains("South Yard", cut.Find(".modal-body select").TextContent));
        await cut.InvokeAsync(() => cut.Find(".modal-body input").Change("S-1"));
        // Picking the target facility completes the clone, and the modal closes without Save.
        await cut.InvokeAsync(() => cut.Find(".modal-body select").Change("South Yard"));
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal-body")));
        var south = Under(await Stored(app), "FacilityDetails", 2).ToList();
        // South Yard had no tanks in the sample (see the row 2 lookup in the lookup test). So its
        // two answers are exactly the new id and the size copied from the cloned tank.
        Assert.Equal(["S-1", "1000"], south.Where(a => a.QuestionDataName is "TankIdUst" or "TankSizeUst").Select(a => a.Answer));

        cut.WaitForAssertion(() => Assert.Contains("U-2", cut.Markup));
        // The row is found by its tank id, and its own Delete button is pressed.
        await cut.InvokeAsync(() => cut.FindAll("tr").First(r => r.TextContent.Contains("U-2")).QuerySelectorAll("button").First(b => b.TextContent == "Delete").Click());
        await TestApp.Until(async () => !Tanks(await Stored(app), 1).Any(a => a.Answer == "U-2"));
        // Only the edited U-1b is left: the added tank is gone, and the clone went to facility 2.
        Assert.Equal(["U-1b"], Tanks(await Stored(app), 1).Select(a => a.Answer));
    }

    [Fact]
    public async Task Facility_edit_opens_the_modal_with_its_parameters_and_close_closes_it_keeping_the_facility_page()
    {
        using var app = await Start();
        // The navigation comes before App renders, so the router starts on this response's flex
        // frame.
        app.Get<NavigationManager>().NavigateTo($"/FlexFrame/{G}");
        var cut = app.Render<App>(); // the program's own router, layout and modal cascade
        cut.WaitForAssertion(() => Assert.Contains("Tank Facilities Added", cut.Markup));
        Thread.Sleep(300); // the question components finish their first loads
        await cut.InvokeAsync(() => cut.Find("#v-pills-3-1-tab").Click());
        cut.WaitForAssertion(() => Assert.Contains("U-1", cut.Find(".tab-pane.active").TextContent));
        await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent == "Edit Facility").Click());
        cut.WaitForAssertion(() => Assert.Contains("Edit Facility", cut.Find(".modal-title").TextContent));
        // The modal opens filled with the facility's stored name.
        Assert.Contains(cut.FindAll(".modal-body input"), i => i.GetAttribute("value") == "North Yard");
        // The active tab still shows the facility's tanks behind the modal, and again after
        // closing.
        Assert.Contains("U-1", cut.Find(".tab-pane.active").TextContent);
        await cut.InvokeAsync(() => cut.Find(".btn-close").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal-body")));
        Assert.Contains("U-1", cut.Find(".tab-pane.active").TextContent);
    }

    [Fact]
    public async Task Rules_show_hide_and_validate_as_answers_change()
    {
        using var app = await Start(s =>
        {
            var questions = s.Questions.FlexSurvey.FlexQuestions;
            // Each rule container holds one text rule joined with AND. invert negates the
            // container's result.
            VisibilityRuleContainer Rule(string text, bool invert = false) => new() { BooleanOpCode = "AND", InvertLogic = invert, VisibilityRules = [new() { AdvancedRuleText = text }] };
            // The inverted rule shows this text only while HasClaims is not true.
            questions.Add(new FlexQuestion { DataName = "NoClaimsThanks", DataType = FlexDataTypeEnum.Body, QuestionText = "Thanks for a clean record", VisibilityRuleContainer = Rule("HasClaims == true", invert: true) });
            // No answer exists for NeverAnswered, so this rule must stay false and the text
            // hidden.
            questions.Add(new FlexQuestion { DataName = "LossRuns", DataType = FlexDataTypeEnum.Body, QuestionText = "Loss runs needed", VisibilityRuleContainer = Rule("NeverAnswered == 'x'") });
            s.Questions.FlexSurvey.NewFlexPages[0].DataNamesOnPage.AddRange(["NoClaimsThanks", "LossRuns"]);
        });
        var cut = Open(app);
        // The sample's HasClaims is not true, so the claims question is hidden at first.
        cut.WaitForAssertion(() => Assert.DoesNotContain("Describe the claims", cut.Markup));
        Assert.Contains("Thanks for a clean record", cut.Markup);
        Assert.DoesNotContain("Loss runs needed", cut.Markup);
        // Clicking the first radio sets HasClaims to true, which the next check relies on.
        cut.WaitForAssertion(() => cut.FindAll("input[type=radio]").First().Click());
        cut.WaitForAssertion(() => { Assert.Contains("Describe the claims", cut.Markup); Assert.DoesNotContain("Thanks for a clean record", cut.Markup); });
        cut.FindAll("input").First(i => i.GetAttribute("value") == "Acme Fuel").Change("bad");
        // "bad" fails validation and shows the message.
        cut.WaitForAssertion(() => Assert.Contains("Name may not be bad", cut.Markup));
        // The stored name is still the sample's, so the invalid answer was not saved.
        Assert.Equal("Acme Fuel", Find(await Stored(app), "InsuredName"));
    }

    [Fact]
    public async Task Empty_yes_no_date_and_grid_amount_answers_set_no_rule_value_and_add_nothing_to_the_total()
    {
        using var app = await Start(s =>
        {
            // Flat reaches nested answers too, so the row 1 revenue inside the grid answer is
            // blanked as well.
            foreach (var a in Flat(s.Answers.FlexAnswers).Where(a => a.QuestionDataName is "HasClaims" or "EffectiveDate" || a is { QuestionDataName: "RevenueForCob", RowNumber: 1 }))
                a.Answer = "";
        });
        var cut = Open(app);
        // An empty HasClaims must not count as true.
        Assert.DoesNotContain("Describe the claims", cut.Markup);
        cut.FindAll("a").First(a => a.TextContent.Trim() == "Revenues").Click();
        // With row 1's amount empty, the total header equals 500 formatted as currency with no
        // decimals. The expected text uses the runner's current culture, like the app.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("th"), th => th.TextContent == 500m.ToString("c0")));
    }

    [Fact]
    public async Task Clearing_an_amount_or_a_date_saves_the_answer_empty()
    {
        using var app = await Start();
        var cut = Open(app);
        // The payroll input shows its amount formatted with a thousands separator.
        cut.FindAll("input").First(i => i.GetAttribute("value")?.Contains("50,000") == true).Change("");
        // The cleared amount is stored as "", not removed.
        await TestApp.Until(async () => Find(await Stored(app), "Payroll") == "");
        cut.Find("input[type=date]").Change("");
        await TestApp.Until(async () => Find(await Stored(app), "EffectiveDate") == "");
        // The date input's value may be empty or absent after clearing.
        cut.WaitForAssertion(() => Assert.Equal("", cut.Find("input[type=date]").GetAttribute("value") ?? ""));
    }

    [Fact]
    public async Task Closing_a_modal_and_leaving_the_survey_release_the_question_components()
    {
        using var app = await Start();
        var state = app.Get<FlexSurveyState>();
        // The private OnChange field holds the event's delegate. Its invocation list counts the
        // components subscribed to the state, with null giving 0.
        int Handlers() => (typeof(FlexSurveyState).GetField("OnChange", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(state) as Delegate)?.GetInvocationList().Length ?? 0;
        var cut = Open(app, "?pageNumber=3&rowNumber=1");
        cut.WaitForAssertion(() => Assert.Contains("U-1", cut.Markup));
        await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent == "Edit").Click());
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".modal-body")));
        await cut.InvokeAsync(() => cut.Find(".btn-close").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal-body")));
        // Visiting every tab renders each page's question components, so each subscribes to the
        // state.
        foreach (var (tab, shown) in new[] { ("Applicant", "Insured name"), ("Revenues", "Add revenue"), ("Facilities", "Tank Facilities Added") })
        {
            await cut.InvokeAsync(() => cut.FindAll("a").First(a => a.TextContent.Trim() == tab).Click());
            cut.WaitForAssertion(() => Assert.Contains(shown, cut.Markup));
        }
        Assert.NotEqual(0, Handlers());
        await app.DisposeComponentsAsync();
        // Disposing the components must unsubscribe every one of them, including the ones from the
        // modal that was opened and closed.
        Assert.Equal(0, Handlers());
    }

    [Fact]
    public void Survey_state_lookups_find_answers_by_row_and_depth()
    {
        var state = new FlexSurveyState();
        var answers = Survey().Answers.FlexAnswers;
        // The overload that takes a list returns every match at any row, here both facility names.
        Assert.Equal(["North Yard", "South Yard"], state.FindByQuestion("NameFacility", answers, new List<FlexAnswer>()).Select(a => a.Answer));
        Assert.Equal("U-1", state.FindByQuestion("TankIdUst", answers, 1)?.Answer);
        // Facility 2 has no tank in the sample.
        Assert.Null(state.FindByQuestion("TankIdUst", answers, 2));
        // The grid answer CobRevenues at row 1 has six children.
        Assert.Equal(6, state.GetChildAnswersByDataName("CobRevenues", answers, 1)?.Count);
        // The result for this name is null, not an empty list.
        Assert.Null(state.GetChildAnswersByDataName("UstTankDetails", answers, 1));
        // GetQuestion reads QuestionList, so the survey's questions must be added first.
        state.QuestionList.AddRange(Survey().Questions.FlexSurvey.FlexQuestions);
        Assert.Equal("UstTankDetails", state.GetQuestion("TankSizeUst")?.ParentQuestionDataName);
    }

    [Fact]
    public async Task An_answer_given_while_a_save_is_running_is_queued_and_saved_after_it()
    {
        using var app = await Start();
        var state = app.Get<FlexSurveyState>();
        var manager = app.Get<FlexDefinitionManager>();
        Task<bool> first = null!;
        // The first AddToQueue starts its save but cannot resume while this delegate holds the
        // dispatcher, so the second answer arrives during that save.
        await app.Renderer.Dispatcher.InvokeAsync(() => // the first save's continuation waits on this context until both are asked
        {
            first = state.AddToQueue(new FlexAnswer { FlexResponseGuid = G, QuestionDataName = "InsuredName", Answer = "One" }, manager);
            // An answer given during a save is only queued, and its task has already completed
            // with true, so .Result does not block.
            Assert.True(state.AddToQueue(new FlexAnswer { FlexResponseGuid = G, QuestionDataName = "InsuredZip", Answer = "10001" }, manager).Result);
            Assert.Single(state.QueueToSave);
        });
        // Once the dispatcher is free, the first save ends and then saves the queued answer.
        Assert.True(await first);
        Assert.Empty(state.QueueToSave);
        var stored = await Stored(app);
        Assert.Equal(("One", "10001"), (Find(stored, "InsuredName"), Find(stored, "InsuredZip")));
    }

    /// <summary>Answers a save itself (a response) or passes it on to the stand-in (null).</summary>
    sealed class Saves(Func<HttpResponseMessage?> answer) : DelegatingHandler
    {
        /// <summary>
        /// The answer delegate runs once per request. A non-null response ends the request there,
        /// and null passes it on to the inner handler, the API's test server.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) =>
            answer() is { } response ? Task.FromResult(response) : base.SendAsync(request, token);
    }

    [Fact]
    public async Task A_failed_save_keeps_its_answers_queued_and_answers_given_during_saves_are_saved_after_them()
    {
        using var app = await Start();
        var state = app.Get<FlexSurveyState>();
        // The manager is declared first so that Queue can refer to it before it is built.
        FlexDefinitionManager manager = null!;
        FlexAnswer Answer(string name, string value) => new() { FlexResponseGuid = G, QuestionDataName = name, Answer = value };
        // An answer is queued while a request is in flight. The assertion checks that it returns
        // true at once, and the null return lets the request go on to the server.
        HttpResponseMessage? Queue(string name, string value) { Assert.True(state.AddToQueue(Answer(name, value), manager).Result); return null; }
        var calls = 0;
        // The requests behave as follows. Call 1 returns "false" and call 2 throws, so both
        // answers stay queued. Call 3 sends all three answers and queues Albany, call 4 saves
        // Albany and queues NY, and call 5 saves NY. Call 6 saves Payroll and queues Employees.
        // Call 7 answers "false", so Employees stays queued.
        manager = new FlexDefinitionManager(new HttpClient(new Saves(() => ++calls switch
        {
            1 or 7 => new HttpResponseMessage { Content = new StringContent("false") },
            2 => throw new HttpRequestException("offline"),
            3 => Queue("InsuredCity", "Albany"), // given while a batch is saving
            4 => Queue("InsuredState", "NY"),
            6 => Queue("Employees", "7"),
            _ => null,
        }) { InnerHandler = app.Api.Server.CreateHandler() }) { BaseAddress = app.Api.Server.BaseAddress }, app.UserAuth);

        Assert.False(await state.AddToQueue(Answer("InsuredName", "One"), manager));
        // The exception reaches the caller, and the answers stay in the queue.
        await Assert.ThrowsAsync<HttpRequestException>(() => state.AddToQueue(Answer("InsuredZip", "10001"), manager));
        Assert.Equal(["One", "10001"], state.QueueToSave.Select(a => a.Answer));
        // One call saves the new answer together with the two left by the failed calls. The
        // answers queued meanwhile are then saved in later calls before this returns true.
        Assert.True(await state.AddToQueue(Answer("InsuredAddress1", "2 Pier St"), manager));
        Assert.Empty(state.QueueToSave);
        var stored = await Stored(app);
        Assert.Equal(["One", "10001", "2 Pier St", "Albany", "NY"], new[] { "InsuredName", "InsuredZip", "InsuredAddress1", "InsuredCity", "InsuredState" }.Select(n => Find(stored, n)));

        // The batch itself is stored, but the follow-up save of Employees returns "false", so the
        // overall result is false.
        Assert.False(await state.AddToQueue(Answer("Payroll", "$9"), manager));
        Assert.Equal("$9", Find(await Stored(app), "Payroll"));
        Assert.Equal("7", Assert.Single(state.QueueToSave).Answer);
    }
}
