/*
 * Holds the shared state of one survey: the question tree, answers keyed by response GUID, lookup
 * helpers over nested answers and questions, and change events that listening components subscribe
 * to. UpdateFullAnswerList raises OnChange, and NotifyRequiredUpdated raises RequiredUpdate.
 * Answer saving goes through a queue that allows only one batch to be sent to
 * FlexDefinitionManager at a time. Answers that arrive during a save are gathered into the next
 * batch, and batches that fail go back to the front of the queue.
 */
using FlexLibrary;
using FlexLibrary.Models;
using System.Threading.Tasks;
using ZenvotraApi.Shared;
using TorbeLia.Components;
using TorbeLia.Managers;

namespace TorbeLia.Services
{
    public class FlexSurveyState
    {
        public List<FlexFactorGroup> FactorGroups { get; set; }
        public Dictionary<Guid, List<FlexAnswer>> FullAnswerList { get; set; } = new Dictionary<Guid, List<FlexAnswer>>();
        public List<FlexCobFactor> CobList { get; set; } = new List<FlexCobFactor>();
        public List<FlexQuestion> QuestionList { get; set; } = new List<FlexQuestion>();
        public List<State> States { get; set; } = new List<State>();
        public event Action OnChange;
        public event Action RequiredUpdate;
        public bool RequiredAnswered { get; set; }
        public bool IsCleared { get; set; }
        public void NotifyRequiredUpdated(bool requiredAnswered)
        {
            RequiredAnswered = requiredAnswered;
            RequiredUpdate?.Invoke();
        }
        public void UpdateFullAnswerList(List<FlexAnswer> newAnswers, Guid flexResponseGuid)
        {
            // Replaces the whole answer list of an existing response rather than merging, then
            // notifies listeners.
            if (FullAnswerList.ContainsKey(flexResponseGuid))
                FullAnswerList[flexResponseGuid] = newAnswers;
            else
                FullAnswerList.Add(flexResponseGuid, newAnswers);

            NotifyDataChanged();
        }
        public VariableHolder VariableHolder { get; set; } = new VariableHolder();
        public List<StringComponentBase> AllStringComponents { get; set; } = new List<StringComponentBase>();

        /// <summary>
        /// Walks the answer tree depth first at any depth and appends matches to the passed list,
        /// which is also returned. Rows are deduplicated by row number only, so if row 1 matches at
        /// the top level and again in a child, only the first one found is kept.
        /// </summary>
        public List<FlexAnswer> FindByQuestion(string dataName, List<FlexAnswer> answers, List<FlexAnswer> matches)
        {
            foreach (var answer in answers)
            {
                if (answer.QuestionDataName == dataName)
                {
                    if (!matches.Any(a => a.RowNumber == answer.RowNumber))
                        matches.Add(answer);
                }

                if (answer.ChildAnswers != null && answer.ChildAnswers.Any())
                    FindByQuestion(dataName, answer.ChildAnswers, matches);
            }
            return matches;
        }

        /// <summary>
        /// Searches only three levels (answers, their children and grandchildren) and returns the
        /// first answer in that order with the data name and row number, or null.
        /// </summary>
        public FlexAnswer FindByQuestion(string dataName, List<FlexAnswer> answers, int rowNumber)
        {
            foreach (var answer in answers)
            {
                if (answer.QuestionDataName == dataName && answer.RowNumber == rowNumber)
                {
                    return answer;
                }

                if (answer.ChildAnswers != null)
                {
                    foreach (FlexAnswer child in answer.ChildAnswers)
                    {
                        if (child.QuestionDataName == dataName && child.RowNumber == rowNumber)
                        {
                            return child;
                        }

                        if (child.ChildAnswers != null)
                        {
                            foreach (FlexAnswer secondChild in child.ChildAnswers)
                            {
                                if (secondChild.QuestionDataName == dataName && secondChild.RowNumber == rowNumber)
                                {
                                    return secondChild;
                                }
                            }
                        }
                    }
                }



            }
            return null;
        }

        /// <summary>
        /// Looks only at the top level of the given list and returns the child list of the first
        /// matching answer, or null when none matches.
        /// </summary>
        public List<FlexAnswer> GetChildAnswersByDataName(string dataName, List<FlexAnswer> matches, int rowNumber)
        {
            foreach (var answer in matches)
            {
                if (answer.QuestionDataName == dataName && answer.RowNumber == rowNumber)
                    return answer.ChildAnswers;
            }
            return null;
        }

        /// <summary>
        /// Flattens three levels of questions, each parent listed before its children, and deeper
        /// questions are left out.
        /// </summary>
        public List<FlexQuestion> GetFlattenedList()
        {
            List<FlexQuestion> flattenedList = new List<FlexQuestion>();

            foreach (var question in QuestionList)
            {
                flattenedList.Add(question);
                if (question.ChildQuestions != null)
                {
                    foreach (var secondaryQuestion in question.ChildQuestions)
                    {
                        flattenedList.Add(secondaryQuestion);

                        if (secondaryQuestion.ChildQuestions != null)
                        {
                            foreach (var thirdQuestion in secondaryQuestion.ChildQuestions)
                            {
                                flattenedList.Add(thirdQuestion);
                            }
                        }
                    }
                }
            }

            return flattenedList;
        }
        /// <summary>
        /// Returns the first question in flattened order with the data name, or null.
        /// </summary>
        public FlexQuestion GetQuestion(string dataName)
        {
            var firstQuestion = GetFlattenedList().Where(r => r.DataName == dataName).ToList()
                .Where(s => s.DataName == dataName)
                .FirstOrDefault();
            return firstQuestion;
        }
        /// <summary>
        /// Answers waiting for the next save; CurrentlySaving holds the batch being sent.
        /// </summary>
        public List<FlexAnswer> QueueToSave = new List<FlexAnswer>();
        public List<FlexAnswer> CurrentlySaving = new List<FlexAnswer>();
        private bool _CurrentlySaving = false;
        /// <summary>
        /// When a save is already running, the answer is only queued and true is returned at once;
        /// the running call picks it up. For example, while A saves, B and C are queued; after A
        /// succeeds, B and C are sent together as one batch.
        /// </summary>
        public async Task<bool> AddToQueue(FlexAnswer answer, FlexDefinitionManager flexDefinitionManager)
        {
            QueueToSave.Add(answer);
            if (_CurrentlySaving == false)
            {
                _CurrentlySaving = true;
                CurrentlySaving = QueueToSave;
                QueueToSave = new List<FlexAnswer>();
                bool saved = await SaveCurrentBatch(flexDefinitionManager);
                // After a failed first batch the remaining queue is not drained; it waits for the
                // next AddToQueue call.
                if (saved && QueueToSave.Count > 0)
                {
                    saved = await EmptyQueue(flexDefinitionManager);
                }

                return saved;
            }
            return true;
        }

        private void NotifyDataChanged() => OnChange?.Invoke();

        private async Task<bool> EmptyQueue(FlexDefinitionManager flexDefinitionManager)
        {
            bool saved = true;
            // answers given while a batch is saving are saved in the next batch, until none is left
            while (saved && QueueToSave.Count > 0)
            {
                _CurrentlySaving = true;
                CurrentlySaving = QueueToSave;
                QueueToSave = new List<FlexAnswer>();
                saved = await SaveCurrentBatch(flexDefinitionManager);
            }
            return saved;
        }

        private async Task<bool> SaveCurrentBatch(FlexDefinitionManager flexDefinitionManager)
        {
            bool saved = false;
            // The finally block also runs when AddAnswer throws, so the flag is cleared and the
            // batch requeued before the exception reaches the caller.
            try
            {
                saved = await flexDefinitionManager.AddAnswer(CurrentlySaving);
            }
            finally
            {
                _CurrentlySaving = false;
                // a batch that was not saved goes back to the front of the queue for the next save
                if (!saved)
                    QueueToSave.InsertRange(0, CurrentlySaving);
            }
            return saved;
        }
    }
}
