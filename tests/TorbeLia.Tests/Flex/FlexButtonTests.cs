// The Flex survey's page buttons, ACORD upload and prefill, on a one-page survey built here,
// run through the program's registrations against the in-process API stand-in.
using System.Text.RegularExpressions;
using Blazored.Modal;
using Bunit;
using FlexLibrary;
using FlexLibrary.Enums;
using FlexLibrary.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TorbeLia.Components;
using TorbeLia.Managers;
using TorbeLia.Services;
using TorbeLia.Tests.Managers;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Pathfinder;

namespace TorbeLia.Tests.Flex;

/// <summary>
/// Each test stores a one-page survey for response G through the in-process API and signs in. It
/// then opens the flex frame, presses page buttons by their text and checks the markup, the
/// recorded JS calls or what the API stored.
/// </summary>
public class FlexButtonTests
{
    /// <summary>
    /// Every answer built by A and the stored save state carry this response Guid, so Stored, Find
    /// and the opened frame all look at the same response.
    /// </summary>
    static readonly Guid G = Guid.Parse("6f1e2a3b-0000-4000-8000-000000000005");
    /// <summary>
    /// Start names this class of business "Fuel dealer" in the rating's CobFactors. The prefill and
    /// pathfinder tests pass the same Guid in and expect "Fuel dealer" as the SelectedCob answer.
    /// </summary>
    static readonly Guid Cob = Guid.Parse("6f1e2a3b-0000-4000-8000-00000000c0b1");
    /// <summary>
    /// Start puts these data names on the page in this order and makes one string question per name
    /// with text name + "?". The ACORD test compares the stored answers in the same order.
    /// </summary>
    static readonly string[] Names = ["InsuredName", "InsuredAddress1", "InsuredCity", "InsuredState", "InsuredZip"];

    /// <summary>
    /// Row 0 is the default. Children are only given for the nested grid answer in the pathfinder
    /// test.
    /// </summary>
    static FlexAnswer A(string name, string? answer, int row = 0, List<FlexAnswer>? children = null) =>
        new() { FlexResponseGuid = G, QuestionDataName = name, Answer = answer, RowNumber = row, ChildAnswers = children };

    /// <summary>
    /// The address argument picks one of three cases. The default gives "1 Main St". " " stores a
    /// blank InsuredAddress1. null leaves the InsuredAddress1 answer out entirely. InsuredCity and
    /// InsuredState never get answers here, and `more` is appended after InsuredZip. Each button's
    /// text is its enum name and its SortOrder is its position in the array.
    /// </summary>
    static async Task<TestApp> Start(string? address = "1 Main St", bool cleared = false, List<FlexAnswer>? more = null, params FlexButtonEnum[] buttons)
    {
        var app = new TestApp();
        // The save state is stored before SignIn, so the signed-in app finds it on its first load.
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState", new FlexResponseSaveState
        {
            FlexResponseGuid = G,
            Ratings = [new() { CobFactors = [new() { ClassOfBusinessGuid = Cob, ClassOfBusinessName = "Fuel dealer" }] }],
            Questions = new() { FlexSurvey = new() {
                NewFlexPages = [new() { PageNumber = 1, PageTitle = "Applicant", DataNamesOnPage = [.. Names],
                    FlexButtons = buttons.Select((b, i) => new FlexButton { ButtonActionId = b, ButtonText = b.ToString(), SortOrder = i }).ToList() }],
                FlexQuestions = Names.Select(n => new FlexQuestion { DataName = n, DataType = FlexDataTypeEnum.String, QuestionText = n + "?" }).ToList() } },
            Answers = new() { IsCleared = cleared, FlexAnswers = [A("InsuredName", "Acme Fuel"), .. address is null ? new List<FlexAnswer>() : [A("InsuredAddress1", address)], A("InsuredZip", "10001"), .. more ?? []] },
        });
        await app.SignIn();
        return app;
    }

    /// <summary>
    /// "InsuredCity?" is the question text Start gives the InsuredCity question.
    /// </summary>
    static IRenderedComponent<CascadingBlazoredModal> Open(TestApp app, string query = "") => app.OpenFlexFrame(G, query, "InsuredCity?");

    /// <summary>
    /// The button is found by its trimmed text, which is the enum name Start used as ButtonText.
    /// First throws until the button is rendered, so WaitForAssertion retries the lookup and the
    /// click together.
    /// </summary>
    static void Click(IRenderedComponent<CascadingBlazoredModal> cut, FlexButtonEnum button) =>
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Trim() == button.ToString()).Click());

    /// <summary>
    /// Reading back through the program's manager shows what reached the API, not what the
    /// components hold.
    /// </summary>
    static async Task<List<FlexAnswer>> Stored(TestApp app) =>
        (await app.Get<FlexResponseSaveStateManager>().GetFlexResponseSaveState(G)).Answers.FlexAnswers;

    /// <summary>
    /// A fresh FlexSurveyState is made only for its lookup. It gives null when no answer has that
    /// name at that row.
    /// </summary>
    static string? Find(List<FlexAnswer> answers, string name, int row = 0) => new FlexSurveyState().FindByQuestion(name, answers, row)?.Answer;

    [Fact]
    public async Task Display_my_price_shows_the_range_from_the_stored_rating_and_hides_the_button()
    {
        using var app = await Start(buttons: FlexButtonEnum.DisplayMyPrice);
        // The rating with a premium of 12000 is stored before the frame opens, so the price the
        // button shows comes from it.
        await app.Api.Store<FlexRating>("FlexRating/GenerateSelectedOptions", new FlexRating { FlexResponseGuid = G, QuickRaterPremium = 12000 });
        var cut = Open(app);
        Click(cut, FlexButtonEnum.DisplayMyPrice);
        // Only the shape is checked: an optional non-digit such as a currency sign, digits and
        // commas, a hyphen, then the same again, as in "$1,000-$2,000". The numbers derived from
        // 12000 are not checked.
        cut.WaitForAssertion(() => Assert.Matches(new Regex(@"^\D?[\d,]+-\D?[\d,]+$"), cut.Find(".col-12.d-flex.justify-content-end").TextContent));
        Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Trim() == "DisplayMyPrice");
    }

    [Fact]
    public async Task Linking_the_insured_asks_for_missing_fields_offers_several_matches_and_once_cleared_goes_to_the_market_summary()
    {
        // A whitespace-only address counts as missing, the same as the absent answer in the next
        // case.
        using (var app = await Start(address: " ", buttons: FlexButtonEnum.OpenLinkedInsuredModal))
        {
            var cut = Open(app);
            Click(cut, FlexButtonEnum.OpenLinkedInsuredModal);
            cut.WaitForAssertion(() => Assert.Contains("Insured Name, Address and Zip Code are required", cut.Markup));
        }
        using (var app = await Start(address: null, buttons: FlexButtonEnum.OpenLinkedInsuredModal))
        {
            var cut = Open(app);
            Click(cut, FlexButtonEnum.OpenLinkedInsuredModal);
            cut.WaitForAssertion(() => Assert.Contains("Insured Name, Address and Zip Code are required", cut.Markup));
        }
        // A second InsuredZip answer at row 0 duplicates the first. The lookup is expected to go
        // past the required-fields check to the previous-submission message.
        using (var app = await Start(more: [A("InsuredZip", "10001")], buttons: FlexButtonEnum.OpenLinkedInsuredModal))
        {
            var cut = Open(app);
            Click(cut, FlexButtonEnum.OpenLinkedInsuredModal);
            cut.WaitForAssertion(() => Assert.Contains("We may have a previous submission", cut.Markup));
        }
        using (var app = await Start(buttons: FlexButtonEnum.OpenLinkedInsuredModal))
        {
            // Two insureds with identical name, address and zip must both be offered, one option
            // each.
            app.Put("Insured", new Insured { InsuredGuid = Guid.NewGuid(), Name = "Acme Fuel", Address = "1 Main St", ZipCode = "10001" },
                new Insured { InsuredGuid = Guid.NewGuid(), Name = "Acme Fuel", Address = "1 Main St", ZipCode = "10001" });
            var cut = Open(app);
            Click(cut, FlexButtonEnum.OpenLinkedInsuredModal);
            cut.WaitForAssertion(() => Assert.Contains("Multiple insureds were found", cut.Markup));
            Assert.Equal(2, cut.FindAll("option").Count);
        }
        // Answers.IsCleared is set and only one insured matches, so linking shows the cleared
        // message. CreateSketch then navigates to this response's market summary.
        using (var app = await Start(cleared: true, buttons: [FlexButtonEnum.OpenLinkedInsuredModal, FlexButtonEnum.CreateSketch]))
        {
            app.Put("Insured", new Insured { InsuredGuid = Guid.NewGuid(), Name = "Acme Fuel", Address = "1 Main St", ZipCode = "10001" });
            var cut = Open(app);
            Click(cut, FlexButtonEnum.OpenLinkedInsuredModal);
            cut.WaitForAssertion(() => Assert.Contains("The account is cleared, please continue", cut.Markup));
            Click(cut, FlexButtonEnum.CreateSketch);
            cut.WaitForAssertion(() => Assert.EndsWith($"/MarketSummary/{G}", app.Get<NavigationManager>().Uri));
        }
    }

    [Fact]
    public async Task Document_warranty_interop_bypass_and_test_payment_buttons_call_their_endpoints_and_scripts()
    {
        using var app = await Start(buttons: [FlexButtonEnum.SendDocDownloadLink, FlexButtonEnum.SendWarrantyDocDownloadLink,
            FlexButtonEnum.OpenQuoteInterop, FlexButtonEnum.BypassFlexRatingForInsured, FlexButtonEnum.OpenTestPaymentPage]);
        var cut = Open(app);
        // The API's own Store is read directly to see the raw documents.
        var store = app.Api.Services.GetRequiredService<ZenvotraApi.Store>();
        Click(cut, FlexButtonEnum.BypassFlexRatingForInsured);
        // Store.Eq compares the property's text ignoring case, so the Guid's string form matches
        // however it was written.
        cut.WaitForAssertion(() => Assert.Contains(store.All("FlexRating"), r => ZenvotraApi.Store.Eq(r, "flexResponseGuid", G.ToString())));
        // This rating, with a premium of 5000, is stored only after the bypass has created its own
        // rating for G. The download and the later buttons run with both in the store.
        await app.Api.Store<FlexRating>("FlexRating/GenerateSelectedOptions", new FlexRating { FlexResponseGuid = G, QuickRaterPremium = 5000 });
        Click(cut, FlexButtonEnum.SendDocDownloadLink);
        // Single also asserts there was exactly one download call. Its second argument is the file
        // name built from "BidSummary-" and the stored InsuredName "Acme Fuel".
        cut.WaitForAssertion(() => Assert.Equal("BidSummary-Acme Fuel.pdf", app.JSInterop.Invocations["downloadFileFromFileStorage"].Single().Arguments[1]));
        Click(cut, FlexButtonEnum.SendWarrantyDocDownloadLink);
        cut.WaitForAssertion(() => Assert.Contains("Warranty Questions For Insured", cut.Markup));
        Click(cut, FlexButtonEnum.OpenQuoteInterop);
        cut.WaitForAssertion(() => Assert.Equal("InteropRequested", app.JSInterop.Invocations["sendMessageToParent"].Single().Arguments[0]));
        Click(cut, FlexButtonEnum.OpenTestPaymentPage);
        // The first argument of openNewTab is the URL. Only the fragment "standin-pay" in it is
        // checked.
        cut.WaitForAssertion(() => Assert.Contains("standin-pay", (string)app.JSInterop.Invocations["openNewTab"].Single().Arguments[0]!));
    }

    [Fact]
    public async Task An_acord_file_fills_the_insured_answers_from_its_scan()
    {
        using var app = await Start(buttons: FlexButtonEnum.Clear);
        // Two scans are stored. Only the one whose FileData equals the uploaded bytes [1, 2, 3]
        // may be used, so "Other Co" must not appear.
        app.Put("Acord", new Acord { FileData = [9, 9], InsuredAndMailingAddress = "Other Co" },
            new Acord { FileData = [1, 2, 3], InsuredAndMailingAddress = "Blue Oil LLC\nPO Box 7", PremisesStreet = "7 Dock Rd", PremisesCity = "Bayport", PremisesState = "NJ", PremisesZip = "07002" });
        var cut = Open(app);
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "acord.pdf"));
        // InsuredZip starts as "10001", so waiting for "07002" waits until the scan's answers are
        // stored.
        await TestApp.Until(async () => Find(await Stored(app), "InsuredZip") == "07002");
        var stored = await Stored(app);
        Assert.Equal(["Blue Oil LLC", "7 Dock Rd", "Bayport", "NJ", "07002"], Names.Select(n => Find(stored, n)));
    }

    [Fact]
    public async Task Assessed_and_process_instance_prefill_from_the_flex_frame_address_is_queued_and_saved_with_the_next_answer()
    {
        using var app = await Start();
        var assessed = Guid.NewGuid();
        var process = Guid.NewGuid();
        // The Assessed address differs from Start's "1 Main St", so the stored values show where
        // the prefill came from.
        await app.Api.Store<bool>("Assessed/AddAssessed", new Assessed { AssessedGuid = assessed, AssessedName = "Acme Fuel", City = "Albany", State = "NY", Zip = "12207", Address1 = "2 Pier St" });
        await app.Api.Store<bool>("ProcessInstance/AddProcessInstance", new ProcessInstance { ProcessInstanceGuid = process, PreferredClassOfBusinessGuid = Cob });
        var cut = Open(app, $"?assessedGuid={assessed}&processInstanceGuid={process}");
        // The CobRevenues answer is only queued when the frame opens, not saved yet.
        Assert.Contains(app.Get<FlexSurveyState>().QueueToSave, a => a.QuestionDataName == "CobRevenues");
        // Editing the name triggers a save. The wait below shows the queued grid answers went out
        // with it.
        cut.FindAll("input").First(i => i.GetAttribute("value") == "Acme Fuel").Change("Acme Fuel Inc");
        await TestApp.Until(async () => Find(await Stored(app), "RevenueForCob", 1) != null);
        var stored = await Stored(app);
        // City and address come from the Assessed. "Fuel dealer" is the name Start gave Cob in the
        // rating, and the new revenue row starts at "$0". The Assessed zip is not checked.
        Assert.Equal(("Albany", "2 Pier St", "Fuel dealer", "$0"), (Find(stored, "InsuredCity"), Find(stored, "InsuredAddress1"), Find(stored, "SelectedCob", 1), Find(stored, "RevenueForCob", 1)));
    }

    [Fact]
    public async Task Under_a_pathfinder_module_the_lists_hold_each_entry_once_and_the_module_cob_is_queued_unless_one_was_chosen()
    {
        foreach (var chosen in new[] { false, true })
        {
            // In the second run, a CobRevenues row 1 already holds a chosen SelectedCob ("Tank
            // farm").
            using var app = await Start(more: chosen ? [A("CobRevenues", "CobRevenues", 1, [A("SelectedCob", "Tank farm", 1)])] : null);
            var module = new PathfinderModuleGroup { PathfinderModuleTypeId = 1, Modules = [new PathfinderModule { PageToShow = 1 }] };
            var cut = app.Render<CascadingBlazoredModal>(p => p.AddChildContent<ModuleComponent>(m => m
                .Add(x => x.Module, module).Add(x => x.FlexResponseGuid, G).Add(x => x.CobGuid, Cob)));
            // Five seconds are allowed for the module to load the survey before the question text
            // appears.
            cut.WaitForAssertion(() => Assert.Contains("InsuredCity?", cut.Markup), TimeSpan.FromSeconds(5));
            var state = app.Get<FlexSurveyState>();
            // After loading there is one class of business and one question per data name, with no
            // entry listed twice.
            Assert.Equal((1, Names.Length), (state.CobList.Count, state.QuestionList.Count));
            // FindByQuestion runs over the queue here. The module's class of business is queued as
            // SelectedCob row 1 only when none was chosen.
            Assert.Equal(chosen ? null : "Fuel dealer", Find(state.QueueToSave, "SelectedCob", 1));
        }
    }
}
