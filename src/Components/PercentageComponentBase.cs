/*
 * Loads a stored decimal answer for a percentage question and row into AnswerDecimalValue, and
 * writes user edits back through SaveNewAnswer. The same GetDefaults lookup runs at initialization
 * and on each SurveyState OnChange event, so a change anywhere in the shared state reloads this
 * value. Dispose unsubscribes from that event and must run when the component is removed.
 */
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
    public class PercentageComponentBase : DataTypeComponent, IDisposable
    {
        public decimal AnswerDecimalValue { get; set; }
        public string QuestionHtml { get; set; }
        public VideoModal VideoModal;
        public bool IsTooltipVideo { get; set; }

        protected async override Task OnInitializedAsync()
        {
            GetDefaults();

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
            QuestionText = Question.QuestionText;
            QuestionHtml = Question.QuestionHtml;
            IsTooltipVideo = Question.IsTooltipVideo;

            // Check the dictionary for any answers to this question given via code.
            var indexedAnswers = new List<FlexAnswer>();
            // Both lookups are computed before branching, even though singleAnswerByRow is used
            // only when this one comes back empty.
            var answersByQuestion = SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], indexedAnswers);

            //check to see if this question has registered a formatted TB85 answer
            var singleAnswerByRow = SurveyState.FullAnswerList[FlexResponseGuid].SingleOrDefault(a => a.QuestionDataName == Question.DataName && a.RowNumber == RowNumber);

            // Results from FindByQuestion take precedence over the single matching row answer.
            if (answersByQuestion.Any())
            {
                // is a child component
                if (Question.ParentQuestionDataName != "" && Question.ParentQuestionDataName != null)
                {
                    indexedAnswers = new List<FlexAnswer>();
                    var parentAnswerInDictionary = SurveyState.FindByQuestion(Question.ParentQuestionDataName, SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);
                    if (parentAnswerInDictionary != null)
                    {
                        // The answer is taken from the parent's ChildAnswers rather than the flat
                        // list, and is matched on both row number and data name. A missing entry
                        // parses as "0".
                        var answerInAnswerList = parentAnswerInDictionary.ChildAnswers.SingleOrDefault(s => s.RowNumber == RowNumber && s.QuestionDataName == Question.DataName)?.Answer;
                        // decimal.Parse throws on stored text that is not a valid number in the
                        // current culture.
                        AnswerDecimalValue = decimal.Parse(answerInAnswerList ?? "0");

                    }
                }
                //is not a child component
                else
                {
                    // Duplicate rows collapse to their first entry, then the entry for this
                    // RowNumber is taken. For example, rows 3, 3 and 4 with RowNumber 3 yield the
                    // first row-3 answer, and an empty match yields 0.
                    AnswerDecimalValue = decimal.Parse(answersByQuestion.DistinctBy(r => r.RowNumber)
                        .Where(r => r.RowNumber == RowNumber)
                        .SingleOrDefault()?.Answer ?? "0");
                }
            }
            //check to see if this question has registered a formatted TB85 answer
            else if (singleAnswerByRow != null)
            {
                // There is no fallback here, so a null Answer throws.
                AnswerDecimalValue = decimal.Parse(singleAnswerByRow.Answer);
            }

            DetermineWidth();
            DetermineVisibility();
        }

        /// <summary>
        /// Handler for number value input. Occurs after letting out the number input arrows.
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public async Task OnNumericChanged(decimal newValue)
        {
            // The stored percentage is the raw decimal the input supplied; no scaling is applied
            // before saving.
            AnswerDecimalValue = newValue;
            await SaveNewAnswer(AnswerDecimalValue.ToString());
        }
    }
}
