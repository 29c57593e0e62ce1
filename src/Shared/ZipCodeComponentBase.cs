/*
 * Blazor base for a zip code question in a flex survey form. On init and on each SurveyState
 * change, it reloads the question's text, placeholder, tooltip flag and any saved answer for this
 * row. Typed input is copied into Answer and saved, and Dispose removes the change handler.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using TorbeLia.Components;
using TorbeLia.Models;

namespace TorbeLia.Shared;

public class ZipCodeComponentBase :DataTypeComponent, IDisposable
{
    [Parameter]
    public Guid FlexVersionGuid { get; set; }
    
    [Parameter]
    public int FlexDefinitionId { get; set; }
    
    public VideoModal VideoModal;

    public string PlaceHolderText { get; set; }
    
    [Parameter]
    public string AnswerStringValue { get; set; }
    
    public bool IsTooltipVideo { get; set; }

    protected override async Task OnInitializedAsync()
    {
        GetDefaults();
        // GetDefaults runs before subscribing, so the first render already shows the saved answer.
        SurveyState.OnChange += SurveyState_OnChange;
        await base.OnInitializedAsync();
    }
    
    public async Task ShowVideoModal()
    {
        await VideoModal.ShowModal();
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
        var nullList = new List<FlexAnswer>();
        var answer = SurveyState.FindByQuestion(
            Question.DataName,
            SurveyState.FullAnswerList[FlexResponseGuid],
            nullList);

        QuestionText = Question.QuestionText;
        PlaceHolderText = Question.PlaceHolderText;
        IsTooltipVideo = Question.IsTooltipVideo;

        if (answer.Any())
        {
            // DistinctBy keeps one answer per row number, so SingleOrDefault sees at most one for
            // this row and does not throw on duplicates. With no match, the value becomes an empty
            // string.
            AnswerStringValue =
                answer.DistinctBy(r => r.RowNumber).Where(r => r.RowNumber == RowNumber)
                    .SingleOrDefault()?.Answer ?? "";
        
            //Let the form state know about the clean up
            Answer = AnswerStringValue;
        }

        DetermineWidth();
        DetermineVisibility();

    }

    public async Task OnTextChanged(string newValue)
    {
        AnswerStringValue = newValue;

        Answer = AnswerStringValue;

        await SaveNewAnswer(AnswerStringValue);
    }
}
