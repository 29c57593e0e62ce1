/*
 * Builds one row of a survey data grid from one of four sources, and shows "???" wherever an
 * answer is missing. The facility constructor looks up the facility's name, its address and its
 * UST and AST tank sub-answers for one response and row. The two grouping constructors read a
 * tank's id, installation date and size from answers grouped by row number. Three constructors
 * also copy the given questions into DataGridQuestions, which act as the grid's columns.
 */
using FlexLibrary;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TorbeLia.Services;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Shared;

public class AnswerRow
{
    public int CurrentRow { get; set;  }
    public string RowLabel { get; set; }
    public string FacilityName { get; set; }
    public int TankCount { get; set; }
    public int AstTankCount { get; set; }
    public int UstTankCount { get; set; }
    public string Address1 { get; set; }
    public string TankIdentifier { get; set; }
    public string InstallationDate { get; set; }
    public string TankSize { get; set; }
    public List<FlexQuestion> DataGridQuestions { get; set; } = new List<FlexQuestion>();
    public IGrouping<int, FlexAnswer> AnswerGroup { get; set; }
    /// <summary>
    /// Only a top-level question whose DataName is "FacilityDetails" fills the facility fields; for
    /// any other question they stay null and the tank counts stay 0.
    /// </summary>
    public AnswerRow(FlexQuestion topLevelQuestion, int rowNumber, FlexSurveyState surveyState, Guid flexResponseGuid)
    {
        CurrentRow = rowNumber;
        if (topLevelQuestion.DataName == "FacilityDetails")
        {
            var facilityNameAnswer = surveyState.FindByQuestion("NameFacility", surveyState.FullAnswerList[flexResponseGuid], []).FirstOrDefault(s => s.RowNumber == rowNumber);
            // A tank is counted once per distinct child row number, so child answers on rows 1, 1
            // and 2 count as 2 tanks; a missing answer or null ChildAnswers counts as 0.
            var ust = surveyState.FindByQuestion("UstTankDetails", surveyState.FullAnswerList[flexResponseGuid], rowNumber)?.ChildAnswers?.DistinctBy(d => d.RowNumber).ToList() ?? [];
            var ast = surveyState.FindByQuestion("AstTankDetails", surveyState.FullAnswerList[flexResponseGuid], rowNumber)?.ChildAnswers?.DistinctBy(d => d.RowNumber).ToList() ?? [];
            UstTankCount = ust.Count();
            AstTankCount = ast.Count();
            TankCount = ust.Count() + ast.Count();
            FacilityName = facilityNameAnswer?.Answer != null ? facilityNameAnswer.Answer : "???";
            // With 2 UST and 1 AST tanks the label reads "<name> - 3 tank(s)", or "??? - 3
            // tank(s)" when no name was answered.
            RowLabel = $"{FacilityName} - {TankCount} tank(s)";

            Address1 = surveyState.FindByQuestion("FacilityAddress", surveyState.FullAnswerList[flexResponseGuid], []).FirstOrDefault(s => s.RowNumber == rowNumber)?.Answer ?? "???";
        }

        foreach (var question in topLevelQuestion.ChildQuestions)
        {
            DataGridQuestions.Add(question);
        }
    }

    public AnswerRow(IGrouping<int, FlexAnswer> item, FlexQuestion topLevelQuestion)
    {
        AnswerGroup = item;
        CurrentRow = item.Key;
        // The group may hold at most one UST or AST tank-id answer; SingleOrDefault throws
        // InvalidOperationException if it holds two.
        TankIdentifier = item.Where(i => i.QuestionDataName == "TankIdUst" || i.QuestionDataName == "TankIdAst").SingleOrDefault()?.Answer  ?? "???";

        var installAnswer = item.Where(i => i.QuestionDataName == "InstallationYearUst" || i.QuestionDataName == "InstallationYearAst").SingleOrDefault()?.Answer ?? "???";
        // A stored answer that DateTime.Parse cannot read in the current culture throws
        // FormatException; a parsed value is shown as a short date.
        InstallationDate = installAnswer != "???" ? DateTime.Parse(installAnswer).ToShortDateString() : "???";
        TankSize = item.Where(i => i.QuestionDataName == "TankSizeUst" || i.QuestionDataName == "TankSizeAst").SingleOrDefault()?.Answer ?? "???";

        foreach (var question in topLevelQuestion.ChildQuestions)
        {
            DataGridQuestions.Add(question);
        }
    }

    /// <summary>
    /// Same lookups as the constructor above, but DataGridQuestions stays empty.
    /// </summary>
    public AnswerRow(IGrouping<int, FlexAnswer> item)
    {
        AnswerGroup = item;
        CurrentRow = item.Key;
        TankIdentifier = item.Where(i => i.QuestionDataName == "TankIdUst" || i.QuestionDataName == "TankIdAst").SingleOrDefault()?.Answer ?? "???";

        var installAnswer = item.Where(i => i.QuestionDataName == "InstallationYearUst" || i.QuestionDataName == "InstallationYearAst").SingleOrDefault()?.Answer ?? "???";
        InstallationDate = installAnswer != "???" ? DateTime.Parse(installAnswer).ToShortDateString() : "???";
        TankSize = item.Where(i => i.QuestionDataName == "TankSizeUst" || i.QuestionDataName == "TankSizeAst").SingleOrDefault()?.Answer ?? "???";
    
    }

    /// <summary>
    /// Makes a row with no answers; AnswerGroup stays null.
    /// </summary>
    public AnswerRow(List<FlexQuestion> questions, int rowNumber)
    {
        CurrentRow = rowNumber;
        foreach (var question in questions)
        {
            DataGridQuestions.Add(question);
        }
    }
}
