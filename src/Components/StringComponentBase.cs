using FlexLibrary;
using ApiTools;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace TorbeLia.Components
{
    /// <summary>
    /// Generic Component that will accept input answers of type string
    /// </summary>
    public class StringComponentBase : DataTypeComponent, IDisposable
    {
        public Dictionary<string, object> InputAttributes { get; set; } = new();
        public VideoModal VideoModal;

        /// <summary>
        /// Timer to control the delay between text additions
        /// </summary>
        private System.Timers.Timer debounceTimer;

        [Parameter]
        public Guid FlexVersionGuid { get; set; }

        [Parameter]
        public int FlexDefinitionId { get; set; }

        [Parameter]
        public string AnswerStringValue { get; set; }

        public string QuestionHtml { get; set; }
        public string PlaceHolderText { get; set; }
        public bool IsTooltipVideo { get; set; }

        protected async override Task OnInitializedAsync()
        {
            GetDefaults();

            // Dispose removes this handler. Without that, the shared state keeps calling into a
            // disposed component.
            SurveyState.OnChange += SurveyState_OnChange;

            // Add this string component to the global list.
            SurveyState.AllStringComponents.Add(this);
            // Dictionary.Add throws on a repeated key, so this must run once per instance. The
            // attribute reaches the input through AdditionalAttributes.
            InputAttributes.Add("autocomplete", "nope");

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

        /// <summary>
        /// Fires after the dac typing delay timer has elapsed
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public async Task OnTextChanged(string newValue)
        {
            // Both copies are set first, so the save below and later renders use the new text.
            AnswerStringValue = newValue;
            Answer = AnswerStringValue;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                Console.WriteLine($"what in the world {Question.DataName} {newValue}");
            }
            

            // The AnswerListener in SurveyState is listening for changes to Variables
            // Invoke it with the parameters of the Key (Question DataName) and the new value.
            SurveyState.VariableHolder.SetVariable(Question.DataName, newValue);

            // The variable is already set even when the value is invalid. Only a valid value is
            // saved and clears the error.
            IsValid = await IsValidAsync();
            if (IsValid)
            {
                ErrorMessage = "";
                await SaveNewAnswer(AnswerStringValue);
                Console.WriteLine($"{Question.DataName} {newValue}");
            }
            // Re-renders through InvokeAsync so that the render runs on the renderer's context.
            await InvokeAsync(() => { StateHasChanged(); });
        }


        /// <summary>
        /// The first locatio the code will hit to determine the default values
        /// </summary>
        private void GetDefaults()
        {
            // Check the dictionary for any answers to this question given via code.
            var indexedAnswers = new List<FlexAnswer>();
            var answersInDictionary = SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], indexedAnswers);

            QuestionText = Question.QuestionText;
            PlaceHolderText = Question.PlaceHolderText;
            QuestionHtml = Question.QuestionHtml;
            IsTooltipVideo = Question.IsTooltipVideo;   

            // With no stored answer, AnswerStringValue keeps whatever the parameter supplied.
            if (answersInDictionary.Any())
            {
                // is a child component
                if (Question.ParentQuestionDataName != "" && Question.ParentQuestionDataName != null)
                {
                    indexedAnswers = new List<FlexAnswer>();
                    // Child answers sit under the parent answer at ParentRowNumber and are matched
                    // by row and data name. A missing child leaves the value null rather than
                    // empty, and duplicates make SingleOrDefault throw.
                    var parentAnswerInDictionary = SurveyState.FindByQuestion(Question.ParentQuestionDataName, SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);
                    if (parentAnswerInDictionary != null)
                    {
                        var answerInAnswerList = parentAnswerInDictionary.ChildAnswers.SingleOrDefault(s => s.RowNumber == RowNumber && s.QuestionDataName == Question.DataName)?.Answer;

                        AnswerStringValue = answerInAnswerList;
                    }
                }
                //is not a child component
                else
                {
                    // DistinctBy keeps the first answer per row, so duplicates cannot make
                    // SingleOrDefault throw. No match gives an empty string.
                    AnswerStringValue = answersInDictionary.DistinctBy(r => r.RowNumber)
                            .Where(r => r.RowNumber == RowNumber)
                            .SingleOrDefault()?.Answer ?? "";
                }
                Answer = AnswerStringValue;
            }

            DetermineWidth();
            DetermineVisibility();

            // Trigger state change to update fields that did not have their answers instantiated and indexed before answers were loaded
            InvokeAsync(() => { StateHasChanged(); });
        }
    }
}
