/*
 * Shows a grid of repeated answer rows for one survey question and opens modal editors for an
 * existing or a new row. GetDefaults runs at initialization and again on each SurveyState change.
 * It reads the answers stored for Question.DataName under FlexResponseGuid, collects their
 * distinct row numbers and rebuilds AnswerRowList in ascending order. HighestRowNumber from that
 * pass sets the row number a new row is offered, and Dispose must detach the OnChange handler that
 * OnInitializedAsync attaches.
 */
using FlexLibrary;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Blazored.Modal;
using Blazored.Modal.Services;
using System.ComponentModel.DataAnnotations;
using System;

namespace TorbeLia.Components;

public class FacilityDetailsDataGridComponentBase : DataTypeComponent, IDisposable
{
    public List<FlexQuestion> ChildQuestionList { get; set; } = new List<FlexQuestion>();
    public int HighestRowNumber { get; set; }
    public List<AnswerRow> AnswerRowList { get; set; } = new List<AnswerRow>();
    public string ButtonText { get; set; } = null!;
    public int RowNumberToEdit { get; set; }

    protected async override Task OnInitializedAsync()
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
        // The hash set merges answers that share a row, so answers in rows 2, 2 and 5 give rows
        // {2, 5}.
        HashSet<int> questionRowNumberHashSet = new();
        List<FlexAnswer> results = new();
        // A null return leaves the row set empty, giving an empty grid.
        var potentialRowAnswers = SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], results);

        ButtonText = string.IsNullOrWhiteSpace(Question.ButtonText) ? "Add New" : Question.ButtonText;

        if (potentialRowAnswers != null)
        {
            foreach (var rowNumber in potentialRowAnswers.Select(s => s.RowNumber).ToList())
            {
                questionRowNumberHashSet.Add(rowNumber);
            }
        }

        ChildQuestionList.Clear();
        foreach (var childQuestion in Question.ChildQuestions)
        {
            ChildQuestionList.Add(childQuestion);
        }

        AnswerRowList = new List<AnswerRow>();

        // Rows are ordered ascending so the grid lists them by row number.
        foreach (var rowNumber in questionRowNumberHashSet.OrderBy(r => r))
        {
            AnswerRowList.Add(new AnswerRow(Question, rowNumber, SurveyState, FlexResponseGuid));
        }


        Answer = Question.DataName;

        // With no rows, HighestRowNumber keeps its earlier value (0 on first load), so the next
        // new row is 1.
        if (questionRowNumberHashSet.Any())
        {
            HighestRowNumber = questionRowNumberHashSet.Max();
        }
        DetermineWidth();
        DetermineVisibility();

        // The render request goes through InvokeAsync because GetDefaults also runs from the
        // OnChange event, outside the component's own render cycle.
        InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async Task AddNewRowClicked()
    {
        var parameters = new ModalParameters();
        parameters.Add(nameof(VerticalDataGridComponent.ParentRowNumber), HighestRowNumber + 1); //we add plus 1 because we want to add the NEXT row - not this row
        parameters.Add(nameof(VerticalDataGridComponent.QuestionList), QuestionList);
        parameters.Add(nameof(VerticalDataGridComponent.FlexResponseGuid), FlexResponseGuid);
        parameters.Add(nameof(VerticalDataGridComponent.Question), Question);
        // The same next row number is sent as RowNumber and used in the title, so rows {1, 3} open
        // "Edit 4".
        parameters.Add(nameof(VerticalDataGridComponent.RowNumber), HighestRowNumber + 1);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Edit {HighestRowNumber + 1}", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public void NavigateTo(int rowToNavigateTo)
    {
        // Reloads the page fully (forceLoad true) at the current URI with pageNumber set to 3 and
        // rowNumber set to the chosen row; other query parameters stay.
        NavManager.NavigateTo(NavManager.GetUriWithQueryParameters(new Dictionary<string, object?> { ["pageNumber"] = 3, ["rowNumber"] = rowToNavigateTo }), true);

    }
    public async Task DeleteRowClicked(AnswerRow row)
    {
        AnswerRowList.Remove(row);
        await DeleteAnswer();
    }
    /// <summary>
    /// Works like AddNewRowClicked but for an existing row, passed as both ParentRowNumber and
    /// RowNumber.
    /// </summary>
    public async Task Open(int rowNumberToEdit)
    {
        var parameters = new ModalParameters();
        parameters.Add(nameof(VerticalDataGridComponent.ParentRowNumber), rowNumberToEdit);
        parameters.Add(nameof(VerticalDataGridComponent.QuestionList), QuestionList);
        parameters.Add(nameof(VerticalDataGridComponent.FlexResponseGuid), FlexResponseGuid);
        parameters.Add(nameof(VerticalDataGridComponent.Question), Question);
        parameters.Add(nameof(VerticalDataGridComponent.RowNumber), rowNumberToEdit);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Edit {rowNumberToEdit}", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
}
