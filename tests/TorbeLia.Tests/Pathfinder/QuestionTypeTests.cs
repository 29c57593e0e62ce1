using Bunit;
using FlexLibrary;
using FlexLibrary.Models;
using TorbeLia.Components;
using TorbeLia.Managers;
using TorbeLia.Services;
using ZenvotraApi.Shared;

namespace TorbeLia.Tests.Pathfinder;

/// <summary>The extra question types, placed as the survey places its question components: a question, its survey and the loaded answers.</summary>
public class QuestionTypeTests
{
    /// <summary>Stores a save state holding the answers and loads it into the survey state as the survey page does.</summary>
    static async Task<(TestApp App, Guid Frg)> Survey(FlexQuestion question, params FlexAnswer[] answers)
    {
        var app = new TestApp();
        // Signs in as the default agent account before any survey data is stored or loaded.
        await app.SignIn();
        var frg = Guid.NewGuid();
        // The answers are stored exactly as given; with none, as in the button bar test, the
        // stored answer set is empty.
        await app.Api.Store<FlexResponseSaveState>("FlexResponseSaveState/SaveFlexResponseSaveState",
            new FlexResponseSaveState { FlexResponseGuid = frg, Answers = new FlexAnswerSet { FlexAnswers = answers.ToList() } });
        var state = app.Get<FlexSurveyState>();
        state.QuestionList.Add(question);
        // FullAnswerList is keyed by response guid, and it is filled with the answers read back
        // through the manager, not with the local array.
        state.FullAnswerList[frg] = (await app.Get<FlexResponseSaveStateManager>().GetFlexResponseSaveState(frg)).Answers.FlexAnswers;
        return (app, frg);
    }

    /// <summary>
    /// Single throws if the data name is missing or appears more than once, so a read also checks
    /// there is exactly one answer for the question.
    /// </summary>
    static async Task<string?> StoredAnswer(TestApp app, Guid frg, string dataName) =>
        (await app.Get<FlexResponseSaveStateManager>().GetFlexResponseSaveState(frg)).Answers.FlexAnswers.Single(a => a.QuestionDataName == dataName).Answer;

    /// <summary>
    /// Renders T on its own with the three parameters the survey sets on its question components.
    /// </summary>
    static IRenderedComponent<T> Place<T>(TestApp app, Guid frg, FlexQuestion question) where T : DataTypeComponent =>
        app.Render<T>(p => p.Add(c => c.Question, question).Add(c => c.FlexResponseGuid, frg).Add(c => c.QuestionList, [question]));

    [Fact]
    public async Task PercentageComponent_shows_the_stored_answer_and_saves_a_changed_one()
    {
        var question = new FlexQuestion { DataName = "PercentOwned", QuestionText = "Percent owned", DataType = FlexDataTypeEnum.Percentage, DisplayWidth = FlexDisplayWidthEnum.Medium };
        var (app, frg) = await Survey(question, new FlexAnswer { QuestionDataName = "PercentOwned", Answer = "40" });
        using var _ = app;
        var cut = Place<PercentageComponent>(app, frg, question);
        // A Medium display width is expected to put the label inside a col-6 column.
        Assert.Contains("Percent owned", cut.Find("div.col-6 label").TextContent);
        Assert.Equal("40", cut.Find("input").GetAttribute("value"));

        await cut.Find("input").ChangeAsync(new() { Value = "55" });
        Assert.Equal("55", await StoredAnswer(app, frg, "PercentOwned"));
    }

    [Fact]
    public async Task BoolGroupComponent_checks_the_stored_choice_and_saves_a_changed_one()
    {
        var question = new FlexQuestion { DataName = "HasTanks", QuestionText = "Any tanks?", DataType = FlexDataTypeEnum.YesNo, DisplayWidth = FlexDisplayWidthEnum.Large };
        var (app, frg) = await Survey(question, new FlexAnswer { QuestionDataName = "HasTanks", Answer = "False" });
        using var _ = app;
        var cut = Place<BoolGroupComponent>(app, frg, question);
        Assert.Contains("Any tanks?", cut.Find("div.col-12 label").TextContent);
        // There are three radios, and a stored "False" checks only the second one.
        Assert.Equal([false, true, false], cut.FindAll("input[type=radio]").Select(r => r.HasAttribute("checked")));

        // Clicking the first radio stores "True" and moves the check mark to that radio.
        await cut.FindAll("input[type=radio]")[0].ClickAsync(new());
        Assert.Equal("True", await StoredAnswer(app, frg, "HasTanks"));
        Assert.Equal([true, false, false], cut.FindAll("input[type=radio]").Select(r => r.HasAttribute("checked")));
    }

    [Fact]
    public async Task ButtonBarComponent_shows_a_button_per_child_question()
    {
        var question = new FlexQuestion { DataName = "Actions", DisplayWidth = FlexDisplayWidthEnum.Small,
            ChildQuestions = [new() { DataName = "Save", QuestionText = "Save for later" }, new() { DataName = "Send", QuestionText = "Send to agent" }] };
        // No answers are stored; the bar is built from the child questions alone.
        var (app, frg) = await Survey(question);
        using var _ = app;
        var cut = Place<ButtonBarComponent>(app, frg, question);
        // A Small width gives a col-4 column, with one button per child question, in child order,
        // labelled with its QuestionText.
        Assert.Equal(["Save for later", "Send to agent"], cut.FindAll("div.col-4 > button.btn").Select(b => b.TextContent));
    }
}
