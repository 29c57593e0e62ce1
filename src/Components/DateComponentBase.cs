/*
 * Date question built on the data-type base. On initialization, and again on every survey-state
 * change, it reloads the question text and finds the stored date. For a child question that date
 * sits under the parent answer at ParentRowNumber; otherwise it is a top-level answer. When no
 * date is stored, a default is applied, and then width and visibility are recomputed. User edits
 * go through OnDateChangedAsync, which updates the variable holder, validates and saves. The
 * OnChange handler added at initialization is removed only in Dispose.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;
using System.Threading.Tasks;
using TorbeLia.Managers;
using TorbeLia.Services;

namespace TorbeLia.Components
{
    public class DateComponentBase : DataTypeComponent, IDisposable
    {
        /// <summary>
        /// The value bound to the date picker. It is updated only when DateValue is not
        /// DateTime.MinValue, which stands for no date here.
        /// </summary>
        public DateTime? selectedDate = null;

        public DateTime DateValue { get; set; }
        public string QuestionHtml { get; set; }
        public bool IsTooltipVideo { get; set; }

        public VideoModal VideoModal;

        protected override async Task OnInitializedAsync()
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
            var existingAnswer = FindExistingAnswer(Question.DataName);

            if (!string.IsNullOrEmpty(Question.ParentQuestionDataName))
            {
                HandleChildQuestion();
            }
            else
            {
                HandleParentQuestion(existingAnswer);
            }

            // When no date was found or defaulted, DateValue is MinValue and selectedDate keeps
            // its earlier value.
            if (DateValue != DateTime.MinValue)
            {
                selectedDate = DateValue.Date;
            }

            DetermineWidth();
            DetermineVisibility();
        }

        private FlexAnswer FindExistingAnswer(string questionDataName)
        {
            // A top-level lookup by data name alone. SingleOrDefault throws if more than one
            // cached answer has this name.
            return SurveyState.FullAnswerList[FlexResponseGuid]
                .SingleOrDefault(a => a.QuestionDataName == questionDataName);
        }

        private void HandleChildQuestion()
        {
            var parentAnswer = FindParentAnswer(Question.ParentQuestionDataName);
            var childAnswer = GetChildAnswer(parentAnswer);

            if (!string.IsNullOrEmpty(childAnswer))
            {
                DateValue = DateTime.Parse(childAnswer);
            }
            else
            {
                ProcessDefaultCalculation();
            }
        }

        private FlexAnswer FindParentAnswer(string parentQuestionDataName)
        {
            return SurveyState.FindByQuestion(parentQuestionDataName, SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);
        }

        private string GetChildAnswer(FlexAnswer answer)
        {
            if (answer == null) return null;

            // The child answer must match both this component's row and this question's data name.
            return answer.ChildAnswers?
                .SingleOrDefault(s => s.RowNumber == RowNumber && s.QuestionDataName == Question.DataName)?.Answer;
        }

        private void HandleParentQuestion(FlexAnswer existingAnswer)
        {
            if (!string.IsNullOrEmpty(existingAnswer?.Answer))
            {
                DateValue = DateTime.Parse(existingAnswer.Answer);
            }
            else
            {
                ProcessDefaultCalculation();
            }
        }

        private void ProcessDefaultCalculation()
        {
            if (Question.DefaultOrCalc == "Today()")
            {
                DateValue = DateTime.Today;
                SaveNewAnswer(DateValue.ToString());
            }
            else if (Question.DefaultOrCalc == "@EffectiveDate+1Year")
            {
                var effectiveDateAnswer = FindExistingAnswer("EffectiveDate");
                if (!string.IsNullOrEmpty(effectiveDateAnswer?.Answer))
                {
                    DateValue = DateTime.Parse(effectiveDateAnswer.Answer).AddYears(1);
                    SaveNewAnswer(DateValue.ToString());
                }
            }
        }

        public async Task OnDateChangedAsync(DateTime? date)
        {
            selectedDate = date;
            // A null date's ToString is empty, so TryParse fails and the else branch runs.
            if (DateTime.TryParse(date.ToString(), out DateTime parsedDate))
            {
                DateValue = parsedDate;
            }
            else
            {
                // a cleared date keeps no value
                DateValue = DateTime.MinValue;
            }
            // The stored answers are reloaded first, so the new date overwrites its cached value
            // in the holder before validation, not the other way round.
            SetupVariableHolder();

            // Row 0 sets a plain variable and other rows set a row-keyed one, matching how
            // SetUpChildQuestions loads stored answers.
            if(this.RowNumber == 0)
            {
                SurveyState.VariableHolder.SetVariable(Question.DataName, DateValue);
            }
            else
            {
                SurveyState.VariableHolder.SetVariable(Question.DataName, RowNumber, ParentRowNumber, DateValue);
            }

            if (await IsValidAsync())
            {
                // Only a valid date is saved. A cleared date is saved as an empty string.
                await SaveNewAnswer(date.HasValue ? DateValue.ToString() : "");
            }
            await InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }
    }
}
