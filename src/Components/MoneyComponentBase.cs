/*
 * Binds a money question to its saved answer and saves edits as whole-currency text. GetDefaults
 * reads the question text and finds the answer for this row in the survey state's answer list,
 * both on first load and again on every survey state change, so an answer changed elsewhere shows
 * up here; Dispose removes that handler.
 */
using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components
{
    public class MoneyComponentBase:DataTypeComponent, IDisposable
    {
        public string Answer { get; set; }
        public string QuestionHtml { get; set; }
        public bool IsTooltipVideo { get; set; } 

        protected override async Task OnInitializedAsync()
        {
            GetDefaults();
            SurveyState.OnChange += SurveyState_OnChange;
            await base.OnInitializedAsync();
        }

        public VideoModal VideoModal;
        public async Task ShowVideoModal()
        {
            await VideoModal.ShowModal();
        }

        public void Dispose()
        {
            // Without this the survey state keeps a handler on a disposed component.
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
            var childAnswers = new List<FlexLibrary.FlexAnswer>();
            var foundAnswer = SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], childAnswers);
            
            // SingleOrDefault throws when two answers share this data name and row.
            var answer = SurveyState.FullAnswerList[FlexResponseGuid].SingleOrDefault(a=>a.QuestionDataName == Question.DataName && a.RowNumber == RowNumber);
            // This is rendering a "parent" answer
            if (foundAnswer.Any())
            {
                if (Question.ParentQuestionDataName != "" && Question.ParentQuestionDataName != null)
                {
                    childAnswers = new List<FlexLibrary.FlexAnswer>();
                    // A child question takes its value from the parent answer at ParentRowNumber,
                    // picking the child with this row and data name; a missing child leaves Answer
                    // null.
                    var parentAnswer = SurveyState.FindByQuestion(Question.ParentQuestionDataName, SurveyState.FullAnswerList[FlexResponseGuid], ParentRowNumber);
                    if (parentAnswer != null)
                    {
                        var childAnswer = parentAnswer.ChildAnswers.SingleOrDefault(s=> s.RowNumber == RowNumber && s.QuestionDataName == Question.DataName);
                        Answer = childAnswer?.Answer;
                    }
                }
                else
                {
                    // Only the first answer per row is kept, and a missing row shows "0".
                    Answer = foundAnswer.DistinctBy(r=>r.RowNumber).Where(r=>r.RowNumber == RowNumber).SingleOrDefault()?.Answer ?? "0";

                }
            }
            // The question has no duplicates so we can just assign the singular answer
            else if (answer != null)
            {
                Answer = answer.Answer;
            }
            DetermineWidth();
            DetermineVisibility();
        }

        public async Task OnNumericChanged(string newValue)
        {
            // "$1,250" becomes "1,250", parses to 1250 and is stored, in en-US, as "$1,250"; "c0"
            // formats with no decimal places in the current culture.
            var newAnswer = newValue.Replace("$","").Replace("₱","");
            // a cleared or non-numeric amount is saved empty
            Answer = decimal.TryParse(newAnswer, out var amount) ? amount.ToString("c0") : "";
            await SaveNewAnswer(Answer);
        }
    }
}
