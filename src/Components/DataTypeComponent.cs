/*
 * Backs one survey question tied to a flex response and keeps the shared survey state in step with
 * the server. BuildAnswerToSend wraps each edit in its parent and grandparent answers, and
 * SurveyState queues it. When the queue reports a significant change, or when a deletion succeeds,
 * calculated fields are recomputed on the server and the response's whole answer list is reloaded
 * into SurveyState.FullAnswerList. Validation and visibility rules are compiled by an
 * ExpressionParser over SurveyState.VariableHolder. SetupVariableHolder fills that holder from the
 * cached list, and the row and parent row are set on it before each rule is evaluated.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Flex;
using TorbeLia.Managers;
using TorbeLia.Services;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
    /// <summary>
    /// Derived question components, such as the date component, inherit their saving, deletion,
    /// validation and visibility logic from here. The parent that renders each question supplies
    /// the parameters.
    /// </summary>
    public class DataTypeComponent : ZenvotraComponentBase
    {
        [Inject]
        public FlexDefinitionManager FlexDefinitionManager { get; set; }

        [Inject]
        public FlexSurveyState SurveyState { get; set; }

        [Inject]
        public FlexResponseSaveStateManager FlexResponseSaveStateManager { get; set; }

        [Inject]
        public ErrorLogManager ErrorLogManager { get; set; }

        [CascadingParameter]
        public Blazored.Modal.Services.IModalService Modal { get; set; }

        [Parameter]
        public FlexQuestion Question { get; set; }

        [Parameter]
        public Guid FlexResponseGuid { get; set; }

        [Parameter]
        public IEnumerable<FlexQuestion> QuestionList { get; set; }

        [Parameter]
        public bool IsInDataGrid { get; set; }

        [Parameter]
        public int ParentRowNumber { get; set; }

        [Parameter]
        public int RowNumber { get; set; }

        public string Width { get; set; }

        public bool Visible { get; set; }

        public string ErrorMessage { get; set; }

        public string QuestionText { get; set; }

        public string RequiredMark { get; set; }

        public string Answer { get; set; }

        /// <summary>
        /// Starts as true, so a question with no rules counts as valid before IsValidAsync has run.
        /// </summary>
        public bool IsValid { get; set; } = true;

        protected override async Task OnInitializedAsync()
        {
            if (Question != null)
            {
                // The mark is an asterisk for a required question and empty otherwise. It stays
                // unset when no question was passed.
                RequiredMark = Question.FlexQuestionRequired ? "*" : "";
            }
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Builds the nested answer for this component's own question and rows, then queues it.
        /// Only when AddToQueue reports a significant change are calculated fields recomputed and
        /// the answer list reloaded. Until then the cached list does not reflect server-side
        /// calculations.
        /// </summary>
        public async Task SaveNewAnswer(string newAnswer)
        {
            FlexAnswer answerToSend = BuildAnswerToSend(newAnswer, RowNumber, ParentRowNumber, Question);
            var significantChangeResponse = await SurveyState.AddToQueue(answerToSend, FlexDefinitionManager);
            if (significantChangeResponse)
            {
                FlexAnswer calculatedFieldsModel = new FlexAnswer()
                {
                    FlexResponseGuid = FlexResponseGuid,
                    SavedBySecurityAccountGuid = UserAuth?.CurrentUser?.AccountGuid ?? Guid.Empty
                };
                await FlexDefinitionManager.UpdateCalculatedFields(calculatedFieldsModel);
                var answerFromDb = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                // A null save state, or a null answer set, reloads as an empty list instead of
                // leaving the old answers cached.
                var flexAnswerList = answerFromDb?.Answers?.FlexAnswers ?? [];
                SurveyState.UpdateFullAnswerList(flexAnswerList, FlexResponseGuid);
            }
        }

        /// <summary>
        /// Works like SaveNewAnswer, but targets another question, looked up by data name, at
        /// explicit row numbers. This lets one component write answers for a different question or
        /// row.
        /// </summary>
        public async Task CloneAnswer(string answerValue, int parentRowNumber, int rowNumber, string questionDataName)
        {
            var questionToClone = SurveyState.GetQuestion(questionDataName);
            FlexAnswer answerToSend = BuildAnswerToSend(answerValue, rowNumber, parentRowNumber, questionToClone);
            var significantChangeResponse = await SurveyState.AddToQueue(answerToSend, FlexDefinitionManager);
            if (significantChangeResponse)
            {
                FlexAnswer calculatedFieldsModel = new FlexAnswer()
                {
                    FlexResponseGuid = FlexResponseGuid,
                    SavedBySecurityAccountGuid = UserAuth?.CurrentUser?.AccountGuid ?? Guid.Empty
                };
                await FlexDefinitionManager.UpdateCalculatedFields(calculatedFieldsModel);
                var answerFromDb = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                var flexAnswerList = answerFromDb?.Answers?.FlexAnswers ?? [];
                SurveyState.UpdateFullAnswerList(flexAnswerList, FlexResponseGuid);
            }
        }

        /// <summary>
        /// With an answer row, each answer in its group is deleted in turn, and each deletion runs
        /// its own recalculation and reload. Without one, this question's answer at rowNumber is
        /// looked up in the cached list. Its ChildAnswers are set to null before it is posted, so
        /// the deletion carries only that answer.
        /// </summary>
        public async Task DeleteRow(int rowNumber, int parentRowNumber, FlexQuestion question, AnswerRow answerRow)
        {
            if (answerRow != null)
            {
                foreach (var answerToDelete in answerRow.AnswerGroup)
                {
                    await PostBackDeletion(answerToDelete);
                }
            }
            else
            {
                var answerFromSurvey = SurveyState.FindByQuestion(question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], rowNumber);
                answerFromSurvey.ChildAnswers = null;
                await PostBackDeletion(answerFromSurvey);
            }
        }

        public async Task DeleteRow(AnswerRow answerRow)
        {
            // A row whose group is null deletes nothing.
            if (answerRow.AnswerGroup == null) return;
            foreach (var answerToDelete in answerRow.AnswerGroup)
            {
                await PostBackDeletion(answerToDelete);
            }
        }

        /// <summary>
        /// Nests the new answer under its ancestors in the same shape the cached list uses. A
        /// top-level question returns the bare answer. A child question becomes the only child of a
        /// parent answer: the cached parent at parentRowNumber if one exists, keeping its text and
        /// row, or otherwise a new parent whose answer text is the parent's data name. If that
        /// parent has its own parent, one more level is added the same way, and no deeper levels
        /// are walked.
        /// </summary>
        public FlexAnswer BuildAnswerToSend(string newAnswer, int rowNumber, int parentRowNumber, FlexQuestion question)
        {
            var answerToSend = new FlexAnswer()
            {
                Answer = newAnswer,
                QuestionDataName = question.DataName,
                FlexResponseGuid = FlexResponseGuid,
                RowNumber = rowNumber,
                SavedBySecurityAccountGuid = UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty
            };

            FlexAnswer answer = null;

            // Example: for C under B under A, with row 2 and parent row 1 and nothing cached, the
            // result is A at row 1 holding B at row 1 holding C at row 2.
            var parentQuestion = question.ParentQuestionDataName;
            if (!string.IsNullOrWhiteSpace(parentQuestion))
            {
                // Children of FacilityDetails hang under the parent answer with their own row
                // number. Because the parameter is reassigned, the grandparent lookup below uses
                // this row too.
                if (parentQuestion == "FacilityDetails")
                {
                    parentRowNumber = rowNumber;
                }

                // Expects at most one cached answer per data name and row. SingleOrDefault throws
                // when there is more than one.
                var answerFromDB = SurveyState.FullAnswerList[FlexResponseGuid]
                    .Where(r => r.QuestionDataName == parentQuestion && r.RowNumber == parentRowNumber)
                    .SingleOrDefault();
                // No cached parent exists, so a placeholder parent is built carrying the child.
                // Its answer text is the parent's data name.
                if (answerFromDB == null)
                {
                    answer = new FlexAnswer()
                    {
                        Answer = parentQuestion,
                        QuestionDataName = parentQuestion,
                        RowNumber = parentRowNumber,
                        FlexResponseGuid = FlexResponseGuid,
                        SavedBySecurityAccountGuid = UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty,
                        ChildAnswers = [answerToSend]
                    };
                }
                else
                {
                    // An existing parent is copied, not modified. The copy carries only the new
                    // child, not the parent's cached children.
                    var existingAnswer = answerFromDB.Answer;
                    answer = new FlexAnswer()
                    {
                        Answer = existingAnswer,
                        QuestionDataName = parentQuestion,
                        RowNumber = answerFromDB.RowNumber,
                        FlexResponseGuid = FlexResponseGuid,
                        SavedBySecurityAccountGuid =  UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty,
                        ChildAnswers = [answerToSend]
                    };
                }


                // Find out if the parentQuestion is not null
                var parentQuestionObject = SurveyState.GetQuestion(parentQuestion);

                // If the parent question has a parent question, we add the child to the next parent
                if (!string.IsNullOrWhiteSpace(parentQuestionObject.ParentQuestionDataName))
                {
                    // The grandparent is looked up with the same parentRowNumber as the parent, so
                    // both ancestor levels share one row.
                    var nextParent = SurveyState.FullAnswerList[FlexResponseGuid]
                        .Where(r => r.QuestionDataName == parentQuestionObject.ParentQuestionDataName && r.RowNumber == parentRowNumber)
                        .SingleOrDefault();
                    if (nextParent == null)
                    {
                        // A missing grandparent is built the same way as a missing parent, holding
                        // the parent answer as its only child.
                        var addAnswer = new FlexAnswer()
                        {
                            Answer = parentQuestionObject.ParentQuestionDataName,
                            QuestionDataName = parentQuestionObject.ParentQuestionDataName,
                            RowNumber = parentRowNumber,
                            FlexResponseGuid = FlexResponseGuid,
                            SavedBySecurityAccountGuid = UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty,
                            ChildAnswers = []
                        };
                        addAnswer.ChildAnswers.Add(answer);
                        return addAnswer;
                    }
                    else
                    {
                        // a copy: the cached answer of the survey state stays as it is
                        return new FlexAnswer()
                        {
                            Answer = nextParent.Answer,
                            QuestionDataName = nextParent.QuestionDataName,
                            RowNumber = nextParent.RowNumber,
                            FlexResponseGuid = FlexResponseGuid,
                            SavedBySecurityAccountGuid = UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty,
                            ChildAnswers = [answer]
                        };
                    }
                }
                else { return answer; }
            }
            else
            {
                // A question without a parent is sent unwrapped.
                return answerToSend;
            }
        }

        /// <summary>
        /// Only an AND container is evaluated. Any other op code, or no container, leaves the
        /// result true. Each rule is ANDed into IsValid, so a single false rule makes the question
        /// invalid, and ErrorMessage holds the message of the last rule that failed. A missing
        /// variable counts as a failure and evaluation moves on to the next rule. Any other
        /// exception is logged and returns false at once, which also skips the re-render at the
        /// end.
        /// </summary>
        public async Task<bool> IsValidAsync()
        {
            IsValid = true;
            if (Question.ValidationRuleContainer != null && Question.ValidationRuleContainer.BooleanOpCode == "AND")
            {
                var parser = new ExpressionParser(SurveyState.VariableHolder);

                // Both row numbers are set on the holder the parser reads, so each rule is
                // evaluated for this component's row and parent row.
                SurveyState.VariableHolder.SetRowNumber(RowNumber);
                SurveyState.VariableHolder.SetParentRowNumber(ParentRowNumber);
                foreach (ValidationRule item in Question.ValidationRuleContainer.ValidationRules)
                {
                    try
                    {
                        var func = parser.ParseBool(item.AdvancedRuleText).Compile();
                        IsValid = IsValid && func();
                        if (!func())
                        {
                            ErrorMessage = item.ErrorMessage;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex is MissingVariableException)
                        {
                            ErrorMessage = item.ErrorMessage;
                            IsValid = false;
                        }
                        else
                        {
                            ErrorMessage = item.ErrorMessage;
                            var errorLog = ErrorLogHelper.CreateFromException(ex);
                            await ErrorLogManager.AddErrorLogAsync(errorLog);
                            IsValid = false;
                            return false;
                        }
                    }
                }
            }
            // Re-renders so that the updated IsValid and ErrorMessage appear.
            await InvokeAsync(() =>
            {
                StateHasChanged();
            });
            return IsValid;
        }

        /// <summary>
        /// Maps the display width to grid column classes: 12, 6 or 4 columns of a 12-column row.
        /// Any other width leaves Width unchanged.
        /// </summary>
        public void DetermineWidth()
        {
            switch (Question.DisplayWidth)
            {
                case FlexDisplayWidthEnum.Large:
                    Width = "col-12";
                    break;
                case FlexDisplayWidthEnum.Medium:
                    Width = "col-6";
                    break;
                case FlexDisplayWidthEnum.Small:
                    Width = "col-4";
                    break;
            }
        }

        /// <summary>
        /// Refreshes QuestionList from the survey's flattened questions, then loads every cached
        /// answer for this response into the variable holder. The walk starts at the top level with
        /// parent row 0.
        /// </summary>
        public void SetupVariableHolder()
        {
            QuestionList = SurveyState.GetFlattenedList();
            SetUpChildQuestions(SurveyState.FullAnswerList[FlexResponseGuid], 0);
        }

        /// <summary>
        /// Visible defaults to true. Under an AND container every rule must be true, and a missing
        /// variable hides the question. Any other exception from parsing propagates to the caller.
        /// InvertLogic flips the result even when the op code is not AND: for example, an inverted
        /// OR container is never evaluated, stays true, and so ends up hidden.
        /// </summary>
        public void DetermineVisibility()
        {
            var oldVis = Visible;
            Visible = true;
            SetupVariableHolder();
            if (Question.VisibilityRuleContainer is not null)
            {
                if (Question.VisibilityRuleContainer.BooleanOpCode == "AND")
                {
                    Visible = true;
                    SurveyState.VariableHolder.SetRowNumber(RowNumber);
                    SurveyState.VariableHolder.SetParentRowNumber(ParentRowNumber);
                    var parser = new ExpressionParser(SurveyState.VariableHolder);
                    foreach (VisibilityRule item in Question.VisibilityRuleContainer.VisibilityRules)
                    {
                        try
                        {
                            var func = parser.ParseBool(item.AdvancedRuleText).Compile();
                            Visible = Visible && func();
                        }
                        catch (MissingVariableException)
                        {
                            Visible = false;
                        }
                    }
                }

                if (Question.VisibilityRuleContainer.InvertLogic)
                {
                    Visible = !Visible;
                }
            }
            // A re-render is requested only when visibility actually changed.
            if (oldVis != Visible)
                InvokeAsync(() =>
                {
                    StateHasChanged();
                });
        }

        /// <summary>
        /// Links the given insured to this response on the server, then copies the returned cleared
        /// flag into the survey state.
        /// </summary>
        public async Task UpdateInsured(Guid linkedInsuredGuid)
        {
            FlexUpdateInsured flexUpdateInsured = new FlexUpdateInsured()
            {
                FlexResponseGuid = FlexResponseGuid,
                InsuredGuid = linkedInsuredGuid,
                SecurityAccountGuid = UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty
            };
            var state = await FlexResponseSaveStateManager.UpdateInsured(flexUpdateInsured);
            SurveyState.IsCleared = state.Answers.IsCleared;
        }

        /// <summary>
        /// Deletes through the same nested shape that a save would build, carrying the current
        /// Answer text.
        /// </summary>
        public async Task DeleteAnswer()
        {
            FlexAnswer answerToDelete = BuildAnswerToSend(Answer, RowNumber, ParentRowNumber, Question);
            await PostBackDeletion(answerToDelete);
        }

        /// <summary>
        /// Unlike a save, the answer list is reloaded only when both the deletion and the
        /// calculated-field update report success. Otherwise the cached list is left as it was.
        /// </summary>
        private async Task PostBackDeletion(FlexAnswer answerToDelete)
        {
            var deleteAnswerResult = await FlexDefinitionManager.DeleteAnswer(answerToDelete);
            if (deleteAnswerResult)
            {
                FlexAnswer calculatedFieldsModel = new FlexAnswer()
                {
                    FlexResponseGuid = FlexResponseGuid,
                    SavedBySecurityAccountGuid = UserAuth?.CurrentUser?.AccountGuid ?? Guid.Empty
                };
                var calcFieldResult = await FlexDefinitionManager.UpdateCalculatedFields(calculatedFieldsModel);

                if (calcFieldResult)
                {
                    var answerFromDb = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                    var flexAnswerList = answerFromDb?.Answers?.FlexAnswers ?? [];
                    SurveyState.UpdateFullAnswerList(flexAnswerList, FlexResponseGuid);
                }

            }
        }

        /// <summary>
        /// Walks the answer tree depth first and writes each answer into the variable holder, typed
        /// by its question's data type. Answers at row 0 become plain variables. Other rows are
        /// keyed by their own row and by the row of the answer they sit under, which is passed down
        /// as parentRowNumber.
        /// </summary>
        private void SetUpChildQuestions(List<FlexAnswer> childAnswers, int parentRowNumber)
        {
            foreach (var answer in childAnswers)
            {
                // A null QuestionList gives null here, and the answer is skipped. An answer whose
                // data name matches no question is not descended into, because recursion happens
                // inside the per-question loop. If several questions share a data name, each one
                // sets the variable and each one recurses into the children.
                var questionData = QuestionList?.Where(s => s.DataName == answer.QuestionDataName);
                if (questionData == null)
                {
                    continue;
                }
                foreach (var question in questionData)
                {
                    if (question != null)
                    {
                        switch (question.DataType)
                        {
                            case FlexDataTypeEnum.ShortText:
                            case FlexDataTypeEnum.LongText:
                            case FlexDataTypeEnum.SingleSelect:
                            case FlexDataTypeEnum.MultiSelect:
                                if (answer.RowNumber != 0)
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, answer.RowNumber, parentRowNumber, answer.Answer);
                                else
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, answer.Answer);
                                break;

                            case FlexDataTypeEnum.Yesno:
                                // an empty answer sets no variable
                                if (!bool.TryParse(answer.Answer, out var yesNo))
                                    break;
                                if (answer.RowNumber != 0)
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, answer.RowNumber, parentRowNumber, yesNo);
                                else
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, yesNo);
                                break;

                            case FlexDataTypeEnum.Date:
                                if (!DateTime.TryParse(answer.Answer, out var date))
                                    break;
                                if (answer.RowNumber != 0)
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, answer.RowNumber, parentRowNumber, date);
                                else
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, date);
                                break;

                            case FlexDataTypeEnum.Money:
                            case FlexDataTypeEnum.Percentage:
                            case FlexDataTypeEnum.Number:
                                // Text that fails to parse sets no variable. Dollar, peso and
                                // percent signs are removed first, so "40%" becomes 40.
                                if (!double.TryParse(answer.Answer?.Replace("$", "").Replace("₱", "").Replace("%", ""), out var value))
                                    break;
                                if (answer.RowNumber != 0)
                                    SurveyState.VariableHolder.SetVariable(
                                        answer.QuestionDataName,
                                        answer.RowNumber,
                                        parentRowNumber,
                                        value
                                    );
                                else
                                    SurveyState.VariableHolder.SetVariable(answer.QuestionDataName, value);
                                break;

                            default:
                                break;
                        }
                    }

                    // Children are loaded with this answer's row as their parent row.
                    if (answer.ChildAnswers != null && answer.ChildAnswers.Any())
                    {
                        SetUpChildQuestions(answer.ChildAnswers, answer.RowNumber);
                    }
                }
            }
        }

    }
}
