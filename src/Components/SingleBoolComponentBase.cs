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
    /// Base for a single yes/no question component; it loads any stored answer for this question
    /// and row, defaulting to "false".
    /// </summary>
    public class SingleBoolComponentBase : DataTypeComponent
    {
        [Parameter]
        public Guid FlexVersionGuid { get; set; }

        [Parameter]
        public int FlexDefinitionId { get; set; }

        public string RadioGroupName { get; set; }
        public bool NotApplicableChecked { get; set; }
        public string DisplayQuestionText { get; set; }

        public string QuestionHtml { get; set; }

        protected async override Task OnInitializedAsync()
        {
            // Defaults are set before the base initialization runs, so Answer, width and
            // visibility already exist when it does.
            GetDefaults();

            await base.OnInitializedAsync();
        }

        private void GetDefaults()
        {
            // the name to group all single bool radio buttons to the same question
            RadioGroupName = Question.DataName;
            DisplayQuestionText = Question.QuestionText;
            QuestionHtml = Question.QuestionHtml;

            // Check the dictionary for any answers to this question given via code.
            var indexedAnswers = new List<FlexAnswer>();
            var answersInDictionary = SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], indexedAnswers);

            // Check the dictionary for any answers to this question given via code.
            if (answersInDictionary.Any())
            {
                // is a child component
                if (Question.ParentQuestionDataName != "" && Question.ParentQuestionDataName != null)
                {
                    indexedAnswers = new List<FlexAnswer>();
                    var parentAnswerInDictionary = SurveyState.FindByQuestion(Question.ParentQuestionDataName, SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);
                    // When no parent answer exists for ParentRowNumber, Answer keeps its current
                    // value.
                    if (parentAnswerInDictionary != null)
                    {
                        // A child with no stored answer for this row reads as "false"; more than
                        // one match throws.
                        var answerInAnswerList = parentAnswerInDictionary.ChildAnswers.SingleOrDefault(s => s.RowNumber == RowNumber && s.QuestionDataName == Question.DataName)?.Answer ?? "false";
                        Answer = answerInAnswerList;
                    }
                }
                //is not a child .. AKA top level component 
                else
                {
                    // DistinctBy keeps one answer per row, so SingleOrDefault cannot throw on
                    // duplicate rows.
                    Answer = answersInDictionary.DistinctBy(r => r.RowNumber).Where(r => r.RowNumber == RowNumber).SingleOrDefault()?.Answer ?? "false";
                }
            }


            DetermineWidth();
            DetermineVisibility();
        }



        /// <summary>
        /// Used to trigger validation on Not Applicable checkbox
        /// </summary>
        /// <returns></returns>
        public async Task OnCheckValueChanged(string answer)
        {
            Answer = answer;
            // Answer is shown even when invalid, but only a valid answer is saved.
            if (await IsValidAsync())
            {
                await SaveNewAnswer(answer);
            }

            //Changes are rendered at the end of event handling code to ensure prompt question behaviour and not just put into a render queue
            await InvokeAsync(() => { StateHasChanged(); });
        }
    }
}
