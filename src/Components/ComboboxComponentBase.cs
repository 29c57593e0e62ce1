/*
 * Backs a drop-down question whose option source and current value come from SurveyState.
 * GetDefaults runs on initialization and again on every SurveyState change. It picks the options
 * by ComboBoxTypeId, then reads the current answer from either the parent question's child answers
 * or the top-level answers. A selection is stored in CurrentAnswer and saved through
 * SaveNewAnswer. Dispose removes the change subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FlexLibrary;
using TorbeLia.Managers;
using FlexLibrary.Models;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared;

namespace TorbeLia.Components
{
    public class ComboboxComponentBase : DataTypeComponent, IDisposable
    {
        [Inject] protected StateManager StateManager { get; set; }

        public string CurrentAnswer { get; set; }

        public List<FlexFactor> Factors { get; set; }

        public List<FlexCobFactor> Cobs { get; set; }

        public List<State> States { get; set; }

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
            this.GetDefaults();
        }

        private void GetDefaults()
        {
            QuestionText = Question.QuestionText;
            QuestionHtml = Question.QuestionHtml;
            IsTooltipVideo = Question.IsTooltipVideo;

            // Type ids other than these three leave Factors, Cobs and States unchanged.
            switch (Question.ComboBoxTypeId)
            {
                case (int)DropDownType.FactorGroup:
                    var factorGroups = SurveyState.FactorGroups.Where(f => f.FactorGroupName == Question.ComboBoxQuery);
                    // A factor group name must be unique: two matches throw, and no match yields
                    // an empty factor list.
                    if (factorGroups.Count() > 1)
                    {
                        throw new ArgumentException("Multiple matches for " + Question.ComboBoxQuery);
                    }
                    Factors = factorGroups.FirstOrDefault()?.Factors ?? new List<FlexFactor>();
                    break;

                case (int)DropDownType.Cob:
                    Cobs = SurveyState.CobList;
                    break;

                case (int)DropDownType.FactorGroupState:
                    States = SurveyState.States;
                    break;
            }

            // A question with a parent keeps its answer among that parent's child answers, matched
            // by row and data name.
            if (Question.ParentQuestionDataName != "" && Question.ParentQuestionDataName != null)
            {
                var parentValue = SurveyState.FindByQuestion(Question.ParentQuestionDataName,
                    SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);

                // When no parent answer is found, CurrentAnswer keeps whatever value it had
                // before.
                if (parentValue != null)
                {
                    // SingleOrDefault throws if two child answers share this row and data name; no
                    // match gives null.
                    var answer = parentValue.ChildAnswers.SingleOrDefault(s =>
                        s.RowNumber == RowNumber && s.QuestionDataName == Question.DataName)?.Answer;
                    this.CurrentAnswer = answer;
                }
            }
            else
            {
                List<FlexAnswer> ignoredList = [];

                var matchedList =
                    SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid],
                        ignoredList);

                // DistinctBy keeps the first answer for each row number, so SingleOrDefault finds
                // at most one. With answers on rows 1, 1 and 2 and RowNumber 2, the row 2 answer
                // is used; a missing row gives an empty string.
                CurrentAnswer = matchedList.DistinctBy(r => r.RowNumber)
                    .Where(r => r.RowNumber == this.RowNumber).SingleOrDefault()?.Answer ?? "";
            }

            DetermineWidth();
            DetermineVisibility();
        }


        public async Task MyListValueChangedHandler(string newValue)
        {
            CurrentAnswer = newValue;
            // CurrentAnswer is set before saving, so it is already updated while the save is
            // awaited.
            await SaveNewAnswer(CurrentAnswer);
        }
    }
}
