/*
 * Copies the answers of one tank row, chosen by ClonedFrom, into a new tank row under a facility
 * the user picks. GetDefaults runs on initialization and again on every SurveyState change. It
 * rebuilds the list of facility rows from the FacilityDetails answers and captures the child
 * answers of the source row. When a facility name is chosen, MyListValueChangedHandler writes each
 * captured answer into the next free tank row of that facility and then closes the hosting modal.
 * Dispose removes the event subscription added during initialization.
 */
using Blazored.Modal;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TorbeLia.Shared;

namespace TorbeLia.Components;

public class CloneTankComponentBase : DataTypeComponent, IDisposable
{
    [Parameter] public int ClonedFrom { get; set; }

    public AnswerRow RowAnswer { get; set; }

    [CascadingParameter] public BlazoredModalInstance? ModalInstance { get; set; }

    public int HighestRowNumber { get; set; }

    public string ButtonText { get; set; }

    public List<FlexQuestion> ChildQuestionList { get; set; } = [];

    public string NewTankId { get; set; } = "";

    public List<AnswerRow> AnswerRowList { get; set; } = [];

    private IEnumerable<FlexAnswer> _matchedData;

    protected override async Task OnInitializedAsync()
    {
        GetDefaults();
        // Subscribes only after the first GetDefaults has filled the lists; Dispose must remove
        // this handler or the shared SurveyState would keep invoking this component.
        SurveyState.OnChange += SurveyState_OnChange;
        await base.OnInitializedAsync();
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

        SurveyState.GetChildAnswersByDataName(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid],
            ParentRowNumber);

        ButtonText = string.IsNullOrWhiteSpace(Question.ButtonText) ? "Add New" : Question.ButtonText;
        // Collapses duplicate row numbers, since a facility row can hold several FacilityDetails
        // answers; rows 2, 1, 2 become one entry each for 1 and 2 once sorted below.
        var rowNumbers = new HashSet<int>();

        List<FlexAnswer> ignoredList = [];

        foreach (var rowNum in SurveyState.FindByQuestion("FacilityDetails",
                         SurveyState.FullAnswerList[FlexResponseGuid], ignoredList).Select(s => s.RowNumber).ToList())
        {
            rowNumbers.Add(rowNum);
        }

        // Starts from an empty list so repeated OnChange calls rebuild the facilities rather than
        // appending duplicates.
        AnswerRowList = [];

        var facilityDetailsParent = SurveyState.GetQuestion(Question.ParentQuestionDataName);

        foreach (var rowNum in rowNumbers.OrderBy(r => r))
        {
            AnswerRowList.Add(new AnswerRow(facilityDetailsParent, rowNum, SurveyState, FlexResponseGuid));
        }

        ChildQuestionList = new List<FlexQuestion>(Question.ChildQuestions);


        RowAnswer = new AnswerRow(ChildQuestionList, RowNumber);

        Answer = Question.DataName;

        var parentValue = SurveyState.FindByQuestion(Question.DataName,
            SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);

        // Deferred query: it is evaluated when MyListValueChangedHandler enumerates it, against
        // the child answers of this parentValue whose RowNumber equals ClonedFrom.
        _matchedData = parentValue.ChildAnswers.Where(s => s.RowNumber == ClonedFrom);

        DetermineWidth();
        DetermineVisibility();
    }


    public async Task MyListValueChangedHandler(string newValue)
    {
        // Single throws when no facility, or more than one, has the chosen name.
        var selected = AnswerRowList.Single(s => s.FacilityName == newValue);
        var parentRowNumber = selected.CurrentRow;
        int rowNumber;
        // The clone goes one past the facility's current tank count; a facility with UstTankCount
        // 3 receives row 4. Any DataName other than UstTankDetails uses the AST count.
        if (Question.DataName == "UstTankDetails")
        {
            rowNumber = selected.UstTankCount + 1;
        }
        else
        {
            rowNumber = selected.AstTankCount + 1;
        }

        foreach (var matchedValue in _matchedData)
        {
            // Tank id questions get NewTankId instead of the source value, so the copy carries its
            // own id.
            if (matchedValue.QuestionDataName == "TankIdUst" || matchedValue.QuestionDataName == "TankIdAst")
            {
                await CloneAnswer(NewTankId, parentRowNumber, rowNumber, matchedValue.QuestionDataName);
            }
            else
            {
                await CloneAnswer(matchedValue.Answer, parentRowNumber, rowNumber, matchedValue.QuestionDataName);
            }
        }

        var parameters = new ModalParameters();
        parameters.Add(nameof(this.ParentRowNumber), this.RowNumber);
        parameters.Add(nameof(this.QuestionList), this.QuestionList);
        parameters.Add(nameof(this.FlexResponseGuid), this.FlexResponseGuid);
        parameters.Add(nameof(this.Question), this.Question);
        parameters.Add(nameof(this.RowNumber), this.RowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.Large,
            Position = ModalPosition.Middle,
        };


        // Closes the dialog only after every answer has been cloned.
        await ModalInstance.CloseAsync();

        await InvokeAsync(() => { StateHasChanged(); });
    }

    public async Task DeleteRowClicked(AnswerRow row)
    {
        await DeleteAnswer();
    }
}
