/*
 * Backs a grid question with repeatable rows. GetDefaults runs on initialization and on every
 * SurveyState change. It groups the question's child answers under parent row 1 into one AnswerRow
 * per row number and records the highest row number. Adding appends an empty row numbered one past
 * the highest. Deleting removes the row from the list and then through DeleteRow.
 */
using System.Linq;
using System.Threading.Tasks;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using TorbeLia.Shared;

namespace TorbeLia.Components;

public class DataGridComponentBase : DataTypeComponent, IDisposable
{
    public int ParentRowNumber { get; set; } = 1;

    public int HighestRowNumber { get; set; }

    public string ButtonText { get; set; }

    public List<FlexQuestion> ChildQuestionList { get; set; } = new();

    public List<AnswerRow> AnswerRowList { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        GetDefaults();
        SurveyState.OnChange += SurveyState_OnChange;
        await base.OnInitializedAsync();
    }

    public async Task AddNewRowClicked()
    {
        this.AnswerRowList.Add(new AnswerRow(this.Question, this.HighestRowNumber + 1, this.SurveyState,
            this.FlexResponseGuid));

        // Keeps new row numbers unique even after deletions; with rows 1 and 3, HighestRowNumber
        // is 3 and the next row is 4.
        this.HighestRowNumber++;

        this.StateHasChanged();
    }

    public async Task DeleteRowClicked(AnswerRow row)
    {
        // Removed from the list before the await, so the row disappears from the grid even while
        // deletion is pending.
        AnswerRowList.Remove(row);

        await DeleteRow(row);

        this.StateHasChanged();
    }

    public void Dispose()
    {
        SurveyState.OnChange -= SurveyState_OnChange;
    }

    private void SurveyState_OnChange()
    {
        GetDefaults();
    }

    private void GetDefaults()
    {
        QuestionText = Question.QuestionText;
        var rowNumbers = new HashSet<int>();
        ButtonText = string.IsNullOrWhiteSpace(Question.ButtonText) ? "Add New" : Question.ButtonText;

        AnswerRowList = new List<AnswerRow>();

        // Child answers are always read under parent row 1.
        var answerList =
            this.SurveyState.GetChildAnswersByDataName(Question.DataName,
                SurveyState.FullAnswerList[FlexResponseGuid], 1);

        if (answerList != null)
        {
            foreach (var rowNum in answerList.Select(s => s.RowNumber).ToList())
            {
                rowNumbers.Add(rowNum);
            }

            // One AnswerRow per distinct row number, in the order each number first appears in
            // answerList.
            foreach (var answer in answerList.GroupBy(r => r.RowNumber))
            {
                AnswerRowList.Add(new AnswerRow(answer, Question));
            }
        }

        List<FlexQuestion> list = new();

        foreach (var aQuestion in Question.ChildQuestions)
        {
            list.Add(aQuestion);
        }

        ChildQuestionList = list;

        Answer = Question.DataName;

        // With no answers, HighestRowNumber keeps its previous value, which starts at 0, so the
        // first added row is 1.
        if (rowNumbers.Any())
        {
            HighestRowNumber = rowNumbers.Max();
        }

        DetermineWidth();
        DetermineVisibility();
    }
}
