/*
 * Prepares a vertical data-grid question. It copies the question text and button label and builds
 * one AnswerRow for RowNumber from the child questions, then recomputes width and visibility. It
 * repeats this on every SurveyState change, using a handler attached at initialization and removed
 * in Dispose. Deleting opens a large, centred Blazored modal that hosts DeleteFacilityComponent
 * with the row context. CloseModal closes the cascaded modal instance that this component may
 * itself sit inside.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;
using System.Text.Json;
using ZenvotraApi.Shared;
using Blazored.Modal.Services;
using Blazored.Modal;
using System.Collections.Generic;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace TorbeLia.Components;

public class VerticalDataGridComponentBase : DataTypeComponent, IDisposable
{
    /// <summary>
    /// AnswerRow pairs a row number with its own list of questions. Later changes to the source
    /// list do not alter the row, but the FlexQuestion objects themselves are shared.
    /// </summary>
    public class AnswerRow
    {
        public int CurrentRow { get; set; }
        public List<FlexQuestion> DataGridQuestions { get; set; } = new List<FlexQuestion>();

        public AnswerRow(List<FlexQuestion> questions, int rowNumber)
        {
            CurrentRow = rowNumber;
            foreach (var item in questions)
            {

                DataGridQuestions.Add(item);
            }
        }
    }

    protected override async Task OnInitializedAsync()
    {
        GetDefaults();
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

        List<FlexAnswer>? checkList = SurveyState.GetChildAnswersByDataName(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);

        // A null or whitespace ButtonText falls back to "Add New".
        ButtonText = string.IsNullOrWhiteSpace(Question.ButtonText) ? "Add New" : Question.ButtonText;

        // The child list is copied on each refresh, so the AnswerRow built next holds a copy of a
        // copy that is independent of Question.ChildQuestions.
        ChildQuestionList = new List<FlexQuestion>(Question.ChildQuestions);
        RowAnswer = new AnswerRow( ChildQuestionList, RowNumber);
        // Answer is set to the question's data name, not to a stored response value.
        Answer = Question.DataName;
        DetermineWidth();


        DetermineVisibility();






    }

    

    /// <summary>
    /// The modal receives RowNumber, ParentRowNumber, the question and this component itself, so
    /// the delete dialog can act back on this grid.
    /// </summary>
    public async Task DeleteRowClicked(AnswerRow row)
    {

        ModalParameters parameters = new ModalParameters();
        parameters.Add("RowNumber", RowNumber);
        parameters.Add("DataTypeComponent", this);
        parameters.Add("ParentRowNumber", ParentRowNumber);
        parameters.Add("Question", Question);
        var options = new ModalOptions()
        {
            Size = ModalSize.Large,
            Position = ModalPosition.Middle
        };
        var test = Modal.Show<DeleteFacilityComponent>("Delete Facility", parameters, options);
    }

    public AnswerRow? RowAnswer { get; set; }
    public int HighestRowNumber { get; set; }
    public List<FlexQuestion> ChildQuestionList { get; set; } = new List<FlexQuestion>();

    public string? ButtonText { get; set; }

    [CascadingParameter]
    public BlazoredModalInstance? ModalInstance { get; set; } = default!;

    public async Task CloseModal()
    {
        // This relies on being hosted inside a Blazored modal. Without a cascaded instance,
        // ModalInstance is null and the call throws.
        await ModalInstance!.CloseAsync();
    }
}
