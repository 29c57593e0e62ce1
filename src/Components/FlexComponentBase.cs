/*
 * Base Blazor survey component that loads a saved response on first render and keeps only the
 * pages whose visibility rule holds and that match any page filter. It fills the shared
 * SurveyState with that response's answers, questions, class-of-business factors, factor groups
 * and states, and can seed insured answers from an assessed record or a class-of-business table
 * row into SurveyState.QueueToSave. After loading it subscribes to SurveyState.OnChange, so each
 * change rebuilds the per-page table rows and rechecks required questions; Dispose removes that
 * subscription. Buttons dispatch through RespondToButton to pricing, insured matching and
 * clearance, document download, warranty links, JavaScript messages and manual submission. An
 * uploaded file is scanned into insured fields through SurveyState's string components.
 */
using FlexLibrary;
using FlexLibrary.Enums;
using FlexLibrary.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Text.Json;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Logging;
using TorbeLia.Managers;
using TorbeLia.Services;
using TorbeLia.Shared;
using UtilityParsersStandard;
using Acord = ZenvotraApi.Shared.Acord;

namespace TorbeLia.Components
{
    /// <summary>
    /// FlexResponseGuid, UserAuth, NavManager, JSRuntime, ErrorLogManager and UpdateInsured are
    /// inherited from DataTypeComponent. IDisposable is implemented only to detach the
    /// SurveyState.OnChange handler.
    /// </summary>
    public class FlexComponentBase : DataTypeComponent, IDisposable
    {
        [Inject]
        protected FlexResponseSaveStateManager FlexResponseSaveStateManager { get; set; }

        [Inject]
        protected StateManager StateManager { get; set; }

        [Inject]
        protected AssessedManager AssessedManager { get; set; }

        [Parameter]
        public Guid AssessedGuid { get; set; }

        [Parameter]
        public Guid ProcessInstanceGuid { get; set; }

        [Parameter]
        public Guid CobGuid { get; set; }

        /// <summary>
        /// Comma-separated integer values of PathfinderFlagEnum, parsed into FlagEnums during
        /// initialization.
        /// </summary>
        [Parameter]
        public string Flags { get; set; }

        /// <summary>
        /// Only PageTitle is compared against the saved pages; when this list is empty every
        /// visible page is kept.
        /// </summary>
        [Parameter]
        public List<NewFlexPage> FilteredPageList { get; set; } = [];

        /// <summary>
        /// Zero means no page was requested, and initialization then chooses the first visible
        /// page.
        /// </summary>
        [Parameter]
        public int ActivePageNumber { get; set; }

        [Parameter]
        public int ActiveRowNumber { get; set; }

        [Parameter]
        public bool UseNextAndPreviousButtons { get; set; }  

        /// <summary>
        /// Keyed by page number, holding the first table question on that page that has a table
        /// among its child questions. GetDefaults adds entries but never removes them.
        /// </summary>
        public Dictionary<int, FlexQuestion> QuestionsWithTableGrandChildren { get; set; } = [];

        public int PageNumber { get; set; }

        /// <summary>
        /// Visible, filtered pages in ascending PageNumber order; GetDefaults and the
        /// required-question check walk only these pages.
        /// </summary>
        public List<NewFlexPage> PageList { get; set; } = [];

        public bool Loading { get; set; }

        /// <summary>
        /// Keyed by page number: one AnswerRow per distinct answered row of the nested-table
        /// question, replaced wholesale each time GetDefaults runs.
        /// </summary>
        public Dictionary<int, List<AnswerRow>> AnswerRowList { get; set; } = [];

        [Inject]
        public FlexSurveyState SurveyState { get; set; }

        [Inject]
        public FlexRatingManager FlexRatingManager { get; set; }

        [Inject]
        public InsuredManager InsuredManager { get; set; }

        [Inject]
        public AcordManager AcordManager { get; set; }

        [Inject]
        public DocInfoManager DocInfoManager { get; set; }

        [Inject]
        public InviteLinkManager InviteLinkManager { get; set; }

        [Inject]
        public ePayPolicyManager ePayPolicyManager { get; set; }

        [Inject]
        public ProcessInstanceManager ProcessInstanceManager { get; set; }

        /// <summary>
        /// Either a currency range or a fallback message, set by CreatePriceRange.
        /// </summary>
        public string PricingRange { get; set; }

        public string ClearanceMessage { get; set; }

        public List<Insured> MatchingInsureds { get; set; } = [];

        public List<PathfinderFlagEnum> FlagEnums { get; set; } = [];

        public Guid LinkedInsuredGuid { get; set; }

        public string DownloadText { get; set; }

        public string PdfDataUrl { get; set; }

        /// <summary>
        /// Set when the linked-insured button is pressed while insured name, address or zip is
        /// missing.
        /// </summary>
        public bool ShowRequiredMessage { get; set; }

        public bool RequiredQuestionsAnswered { get; set; }

        /// <summary>
        /// Copied from the last pressed button after RespondToButton handles it.
        /// </summary>
        public string PostSubmitHtml { get; set; }

        public bool IsCleared { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Loading stays true through every awaited fetch below and is reset only after the
            // saved response has been applied.
            Loading = true;

            if (FlexResponseGuid != Guid.Empty)
            {
                // The saved response supplies the renewal flag, rating containers, survey pages
                // and questions, and stored answers used below.
                FlexResponseSaveState fullSave = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);

                // These variables are set before the page loop so that PageVisible's rules can
                // refer to them. The account type ids are compared exactly as stored; 5 and 10
                // both set IsInsuredUser.
                SurveyState.VariableHolder.SetVariable("IsRenewal", (fullSave.IsRenewal));
                SurveyState.VariableHolder.SetVariable("IsPathfinder", UserAuth.CurrentUser.AccountTypeId == 2 ? true : false);
                SurveyState.VariableHolder.SetVariable("IsEmployee", UserAuth.CurrentUser.AccountTypeId == 1 ? true : false);
                SurveyState.VariableHolder.SetVariable("IsInsuredUser", UserAuth.CurrentUser.AccountTypeId == 5 || UserAuth.CurrentUser.AccountTypeId == 10 ? true : false);
                // CobList is emptied and refilled from each rating container, skipping containers
                // with null CobFactors, so it holds only this response's factors.
                SurveyState.CobList.Clear();
                foreach (NewFlexRatingContainer container in fullSave.Ratings)
                {
                    if(container.CobFactors != null)
                    {
                        SurveyState.CobList.AddRange(container.CobFactors);
                    }
                }

                // Pages are visited in PageNumber order, which keeps PageList sorted for
                // navigation and for the first-page choice below.
                foreach (NewFlexPage page in fullSave.Questions.FlexSurvey.NewFlexPages.OrderBy(o => o.PageNumber))
                {
                    if (PageVisible(page))
                    {
                        // if in page list or no filters passed then add
                        if (FilteredPageList.Any(f => f.PageTitle == page.PageTitle) || FilteredPageList.Count == 0)
                        {
                            PageList.Add(page);
                        }
                    }
                }

                // store the active page as the first one
                if (ActivePageNumber == 0)
                {
                    // Falls back to 0 when no page survived the visibility and title filters.
                    ActivePageNumber = PageList.FirstOrDefault()?.PageNumber ?? 0;
                }

                List<FlexAnswer> flexAnswers = fullSave?.Answers?.FlexAnswers ?? new List<FlexAnswer>();

                // This runs after the page loop, so the visibility rules have already been
                // evaluated against the renewal and account-type variables before the holder is
                // emptied.
                SurveyState.VariableHolder.ClearVariables();
                // The answer list is stored under this response's guid. GetDefaults and
                // CheckRequiredQuestionsAnswered index this entry, so it has to exist before they
                // run.
                SurveyState.FullAnswerList[this.FlexResponseGuid] = flexAnswers;
                // Factor groups from every rating container are flattened into one list; an empty
                // list is used when there are no ratings.
                SurveyState.FactorGroups = fullSave?.Ratings?.SelectMany(c => c.FactorGroups).ToList() ?? new List<FlexFactorGroup>();
                SurveyState.States = await StateManager.GetAllStates();

                // QuestionList is shared state, so it is cleared first to avoid mixing in
                // questions from another response.
                SurveyState.QuestionList.Clear();
                if (fullSave?.Questions?.FlexSurvey?.NewFlexPages != null)
                {
                    SurveyState.QuestionList.AddRange(fullSave?.Questions.FlexSurvey.FlexQuestions);
                }

                // An assessed record overrides the stored insured name and address answers.
                if (AssessedGuid != Guid.Empty)
                {
                    Assessed assessed = await AssessedManager.GetAssessedByGuid(AssessedGuid);
                    if (assessed != null)
                    {
                        // the assessed's answers take the place of stored insured answers, and only they are queued
                        string[] insuredDataNames = ["InsuredName", "InsuredCity", "InsuredState", "InsuredZip", "InsuredAddress1", "InsuredAddress2"];
                        // Only row 0 answers count, so for example an InsuredCity answer on row 2
                        // survives the removal and is not queued.
                        Predicate<FlexAnswer> isInsuredAnswer = a => a.RowNumber == 0 && insuredDataNames.Contains(a.QuestionDataName);
                        SurveyState.FullAnswerList[this.FlexResponseGuid].RemoveAll(isInsuredAnswer);
                        SurveyState.FullAnswerList[this.FlexResponseGuid].Add(new FlexAnswer()
                        {
                            QuestionDataName = "InsuredName",
                            RowNumber = 0,
                            SavedBySecurityAccountGuid = Guid.Empty,
                            Answer = assessed.AssessedName,
                            FlexResponseGuid = FlexResponseGuid,
                        });

                        SurveyState.FullAnswerList[this.FlexResponseGuid].Add(new FlexAnswer()
                        {
                            QuestionDataName = "InsuredCity",
                            RowNumber = 0,
                            SavedBySecurityAccountGuid = Guid.Empty,
                            Answer = assessed.City,
                            FlexResponseGuid = FlexResponseGuid,
                        });

                        SurveyState.FullAnswerList[this.FlexResponseGuid].Add(new FlexAnswer()
                        {
                            QuestionDataName = "InsuredState",
                            RowNumber = 0,
                            SavedBySecurityAccountGuid = Guid.Empty,
                            Answer = assessed.State,
                            FlexResponseGuid = FlexResponseGuid,
                        });

                        SurveyState.FullAnswerList[this.FlexResponseGuid].Add(new FlexAnswer()
                        {
                            QuestionDataName = "InsuredZip",
                            RowNumber = 0,
                            SavedBySecurityAccountGuid = Guid.Empty,
                            Answer = assessed.Zip,
                            FlexResponseGuid = FlexResponseGuid,
                        });

                        SurveyState.FullAnswerList[this.FlexResponseGuid].Add(new FlexAnswer()
                        {
                            QuestionDataName = "InsuredAddress1",
                            RowNumber = 0,
                            SavedBySecurityAccountGuid = Guid.Empty,
                            Answer = assessed.Address1,
                            FlexResponseGuid = FlexResponseGuid,
                        });

                        SurveyState.FullAnswerList[this.FlexResponseGuid].Add(new FlexAnswer()
                        {
                            QuestionDataName = "InsuredAddress2",
                            RowNumber = 0,
                            SavedBySecurityAccountGuid = Guid.Empty,
                            Answer = assessed.Address2,
                            FlexResponseGuid = FlexResponseGuid,
                        });

                        // The old matching answers were removed above, so FindAll returns exactly
                        // the six answers just added and only those are queued to save.
                        SurveyState.QueueToSave.AddRange(SurveyState.FullAnswerList[this.FlexResponseGuid].FindAll(isInsuredAnswer));
                    }
                }

                // A process instance takes priority; CobGuid is consulted only when
                // ProcessInstanceGuid is empty.
                if (ProcessInstanceGuid != Guid.Empty)
                {
                    ProcessInstance processInstance = await ProcessInstanceManager.GetProcessInstanceByGuid(ProcessInstanceGuid);

                    // A CobRevenues answer with at least one child means the table already has
                    // rows, so no preferred class is seeded over it.
                    bool cobAlreadyExists = SurveyState.FullAnswerList[this.FlexResponseGuid].Where(x => x.QuestionDataName == "CobRevenues" &&
                                                    x.ChildAnswers != null && x.ChildAnswers.Count > 0).Any();

                    // Seeding also requires the process instance to exist and to name a preferred
                    // class.
                    if (processInstance != null && processInstance.PreferredClassOfBusinessGuid != Guid.Empty && !cobAlreadyExists)
                    {
                        // The preferred class must be among this response's CobList factors; if it
                        // is missing or has a blank name, nothing is queued.
                        var preferredCob = SurveyState.CobList.Where(x => x.ClassOfBusinessGuid == processInstance.PreferredClassOfBusinessGuid).FirstOrDefault();
                        if (preferredCob != null && !string.IsNullOrWhiteSpace(preferredCob.ClassOfBusinessName))
                        {
                            // Builds a row-1 CobRevenues table answer whose two children select
                            // the preferred class and set its revenue to "$0". It goes only to
                            // QueueToSave and is not added to FullAnswerList.
                            var cobAnswer = new FlexAnswer()
                            {
                                QuestionDataName = "SelectedCob",
                                Answer = preferredCob.ClassOfBusinessName,
                                RowNumber = 1,
                                FlexResponseGuid = FlexResponseGuid,
                                ChildAnswers = null,
                                SavedBySecurityAccountGuid = Guid.Empty
                            };

                            var revAnswer = new FlexAnswer()
                            {
                                QuestionDataName = "RevenueForCob",
                                Answer = "$0",
                                RowNumber = 1,
                                FlexResponseGuid = FlexResponseGuid,
                                ChildAnswers = null,
                                SavedBySecurityAccountGuid = Guid.Empty
                            };

                            var parentAnswer = new FlexAnswer()
                            {
                                QuestionDataName = "CobRevenues",
                                Answer = "CobRevenues",
                                RowNumber = 1,
                                FlexResponseGuid = FlexResponseGuid,
                                ChildAnswers = new List<FlexAnswer>(),
                                SavedBySecurityAccountGuid = Guid.Empty
                            };
                            parentAnswer.ChildAnswers.Add(cobAnswer);
                            parentAnswer.ChildAnswers.Add(revAnswer);

                            SurveyState.QueueToSave.Add(parentAnswer);
                        }
                    }
                }
                else if (CobGuid != Guid.Empty)
                {
                    // Same seeding as the process-instance branch, keyed by CobGuid. The
                    // null-conditional Count comparison treats null ChildAnswers as no rows.
                    var preferredCob = SurveyState.CobList.Where(x => x.ClassOfBusinessGuid == CobGuid).FirstOrDefault();
                    if (preferredCob != null && !string.IsNullOrWhiteSpace(preferredCob.ClassOfBusinessName) && !SurveyState.FullAnswerList[this.FlexResponseGuid].Any(x => x.QuestionDataName == "CobRevenues" && x.ChildAnswers?.Count > 0))
                    {
                        var cobAnswer = new FlexAnswer()
                        {
                            QuestionDataName = "SelectedCob",
                            Answer = preferredCob.ClassOfBusinessName,
                            RowNumber = 1,
                            FlexResponseGuid = FlexResponseGuid,
                            ChildAnswers = null,
                            SavedBySecurityAccountGuid = Guid.Empty
                        };

                        var revAnswer = new FlexAnswer()
                        {
                            QuestionDataName = "RevenueForCob",
                            Answer = "$0",
                            RowNumber = 1,
                            FlexResponseGuid = FlexResponseGuid,
                            ChildAnswers = null,
                            SavedBySecurityAccountGuid = Guid.Empty
                        };

                        var parentAnswer = new FlexAnswer()
                        {
                            QuestionDataName = "CobRevenues",
                            Answer = "CobRevenues",
                            RowNumber = 1,
                            FlexResponseGuid = FlexResponseGuid,
                            ChildAnswers = new List<FlexAnswer>(),
                            SavedBySecurityAccountGuid = Guid.Empty
                        };
                        parentAnswer.ChildAnswers.Add(cobAnswer);
                        parentAnswer.ChildAnswers.Add(revAnswer);

                        SurveyState.QueueToSave.Add(parentAnswer);
                    }
                }
            }

            Loading = false;

            // Called after the answers and questions are in place, because GetDefaults reads both
            // to build the table rows.
            this.GetDefaults();

            if (Flags != null)
            {
                // For example, "3,,7" yields the enum values 3 and 7, because empty entries are
                // skipped. A non-numeric entry makes int.Parse throw a FormatException.
                List<string> flagsList = Flags.Split(",").ToList();
                foreach (string flag in flagsList)
                {
                    if (!string.IsNullOrEmpty(flag))
                    {
                        this.FlagEnums.Add((PathfinderFlagEnum)int.Parse(flag));
                    }
                }
            }

            // The save state is fetched a second time, outside the FlexResponseGuid check, only to
            // read the stored IsCleared flag.
            FlexResponseSaveState save = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
            this.IsCleared = save.Answers.IsCleared;

            // The handler is attached only after state is built, so OnChange callbacks during
            // loading do not rebuild rows from partial data.
            SurveyState.OnChange += SurveyState_OnChange;

            await base.OnInitializedAsync();

            // Runs last so that the required check sees the final answers and page list.
            CheckRequiredQuestionsAnswered();
        }

        public void Dispose()
        {
            // The injected SurveyState can outlive this component, so the handler is removed here
            // to stop callbacks into a disposed component.
            SurveyState.OnChange -= SurveyState_OnChange;
        }

        /// <summary>
        /// For each filtered page, this finds table questions whose children include another table
        /// and rebuilds that page's AnswerRow list from the distinct row numbers already answered.
        /// Pages with no data names are skipped. It runs at initialization and on every SurveyState
        /// change.
        /// </summary>
        private void GetDefaults()
        {
            List<FlexQuestion> allQuestions = this.SurveyState.QuestionList;
            foreach (NewFlexPage item in PageList)
            {
                if (item.DataNamesOnPage != null && item.DataNamesOnPage.Count > 0)
                {
                    foreach (string question in item.DataNamesOnPage)
                    {
                        // A data name with no matching question, or one that is not a table, is
                        // ignored.
                        FlexQuestion tableQuestion = allQuestions.FirstOrDefault(s => s.DataName == question);

                        if (tableQuestion is not null && tableQuestion.DataType == FlexDataTypeEnum.table)
                        {
                            if (tableQuestion.ChildQuestions.Where(q => q.DataType == FlexDataTypeEnum.table).Any())
                            {
                                // Only the first qualifying table question per page is recorded;
                                // later ones on the same page do not replace it.
                                if (!QuestionsWithTableGrandChildren.ContainsKey(item.PageNumber))
                                {
                                    QuestionsWithTableGrandChildren.Add(item.PageNumber, tableQuestion);
                                }

                                List<FlexAnswer> rowsToUpdate = new List<FlexAnswer>();

                                // rowsToUpdate is passed in but not read afterwards in this
                                // method.
                                var questionAnswer = this.SurveyState.FindByQuestion(tableQuestion.DataName, this.SurveyState.FullAnswerList[this.FlexResponseGuid], rowsToUpdate);

                                // Row numbers are deduplicated and sorted. For example, answers on
                                // rows 3, 1 and 3 produce rows {1, 3}, giving two AnswerRows in
                                // the order 1, 3.
                                HashSet<int> rowNums = new HashSet<int>();
                                List<AnswerRow> newAnswerRows = new List<AnswerRow>();
                                if (questionAnswer != null)
                                {
                                   
                                    foreach (var rowNum in questionAnswer.Select(s => s.RowNumber).ToList())
                                    {
                                        rowNums.Add(rowNum);
                                    }

                                    foreach (var num in rowNums.OrderBy(r => r))
                                    {
                                        var answerRow = new AnswerRow(tableQuestion, num, this.SurveyState, this.FlexResponseGuid);

                                        newAnswerRows.Add(answerRow);
                                    }
                                }

                                // When the table has no answers the page still gets an entry, with
                                // an empty list.
                                if (!AnswerRowList.ContainsKey(item.PageNumber))
                                {
                                    AnswerRowList.Add(item.PageNumber, newAnswerRows);
                                }
                                else
                                {
                                    AnswerRowList[item.PageNumber] = newAnswerRows;
                                }
                            }
                        }
                    }
                }
                else
                {
                    continue;
                }
            }

            // The re-render is marshalled through InvokeAsync because this method also runs from
            // the SurveyState.OnChange event, which can fire outside the component's render
            // context.
            InvokeAsync(() =>
            {
                this.StateHasChanged();
            });
        }

        /// <summary>
        /// After UpdateInsured completes, SurveyState.IsCleared is read to choose which message to
        /// show.
        /// </summary>
        public async Task LinkedInsuredHandler(Guid newValue)
        {
            LinkedInsuredGuid = newValue;
            await base.UpdateInsured(this.LinkedInsuredGuid);
            ClearanceMessage = SurveyState.IsCleared ? "The account is cleared, please continue" : "We may have a previous submission on this account. You may still complete an application, but instant pricing will not be available until a ZENVOTRA representative reviews the account to confirm that it is cleared.";
        }

        /// <summary>
        /// The method is async void, so callers cannot await it; each button action is handled
        /// before the button's post-submit HTML is copied and a render is requested.
        /// </summary>
        public async void RespondToButton(NewFlexPage page, FlexButton button)
        {
            string insuredname = "";
            string insuredaddress = "";
            string insuredzip = "";

            switch (button.ButtonActionId)
            {
                case FlexButtonEnum.DisplayMyPrice:
                    // The pressed button is removed from the page only after the price range has
                    // been computed.
                    await CreatePriceRange();
                    //Hide the button the user clicked
                    page.FlexButtons.Remove(button);
                    break;

                case FlexButtonEnum.OpenLinkedInsuredModal:
                    var savestate = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                    // The insured fields are read from the stored save state, not from the
                    // in-memory answer list.
                    insuredname = savestate.Answers.FlexAnswers.FirstOrDefault(c => c.QuestionDataName == "InsuredName")?.Answer;
                    insuredaddress = savestate.Answers.FlexAnswers.FirstOrDefault(c => c.QuestionDataName == "InsuredAddress1")?.Answer;
                    insuredzip = savestate.Answers.FlexAnswers.FirstOrDefault(c => c.QuestionDataName == "InsuredZip")?.Answer;
                    // The name is checked only for null or empty, while address and zip also
                    // reject whitespace-only values.
                    if (String.IsNullOrEmpty(insuredname) || String.IsNullOrWhiteSpace(insuredaddress) || String.IsNullOrWhiteSpace(insuredzip))
                    {
                        ShowRequiredMessage = true;
                    }
                    else
                    {
                        ShowRequiredMessage = false;
                        var matchinginsureds = await InsuredManager.GetMatchingInsureds(insuredname, insuredaddress, insuredzip);
                        MatchingInsureds = matchinginsureds.ToList();
                        // Exactly one match is linked automatically and no match links Guid.Empty.
                        // With two or more matches, MatchingInsureds stays filled for the user to
                        // choose from and no link is made.
                        if (MatchingInsureds.Count() == 1)
                        {
                            await LinkedInsuredHandler(matchinginsureds.First().InsuredGuid);
                        }
                        else if (MatchingInsureds.Count() == 0)
                        {
                            await LinkedInsuredHandler(Guid.Empty);
                        }
                        //Hide the button the user clicked
                        page.FlexButtons.Remove(button);
                    }
                    break;

                case FlexButtonEnum.CreateSketch: //check for duplicate insurereds, if they exist return a modal to the markup file to show them
                    // If the stored state is already cleared, the user goes straight to the market
                    // summary without any insured matching.
                    savestate = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                    SurveyState.IsCleared = savestate.Answers.IsCleared;

                    if (SurveyState.IsCleared)
                    {
                        NavManager.NavigateTo($"MarketSummary/{FlexResponseGuid}", false, false);
                    }
                    else
                    {
                        insuredname = savestate.Answers.FlexAnswers.FirstOrDefault(c => c.QuestionDataName == "InsuredName")?.Answer;
                        insuredaddress = savestate.Answers.FlexAnswers.FirstOrDefault(c => c.QuestionDataName == "InsuredAddress1")?.Answer;
                        insuredzip = savestate.Answers.FlexAnswers.FirstOrDefault(c => c.QuestionDataName == "InsuredZip")?.Answer;
                        var matchinginsureds = await InsuredManager.GetMatchingInsureds(insuredname, insuredaddress, insuredzip);
                        MatchingInsureds = matchinginsureds.ToList();
                        // wait stays true when several insureds match, leaving the choice to the
                        // user and skipping the clearance recheck and pricing.
                        bool wait = true;
                        if (MatchingInsureds.Count() == 1)
                        {
                            wait = false;
                            await LinkedInsuredHandler(matchinginsureds.First().InsuredGuid);
                        }
                        else if (MatchingInsureds.Count() == 0)
                        {
                            wait = false;
                            await LinkedInsuredHandler(Guid.Empty);
                        }
                        if (!wait)
                        {
                            // The save state is reloaded so the clearance check uses the state
                            // stored after the link call, not the copy read before it.
                            savestate = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                            SurveyState.IsCleared = savestate.Answers.IsCleared;

                            if (SurveyState.IsCleared)
                            {
                                NavManager.NavigateTo($"MarketSummary/{FlexResponseGuid}", false, false);
                            }
                            else
                            {
                                await CreatePriceRange();
                            }
                        }
                    }

                    break;

                case FlexButtonEnum.SendDocDownloadLink:
                    // The summary document is built and downloaded in the browser; no HTML is
                    // attached to the button.
                    await CreateSummaryDoc(button.ModuleSetGuid);
                    break;

                case FlexButtonEnum.SendWarrantyDocDownloadLink:
                    // The returned anchor HTML is stored on the button and then copied to
                    // PostSubmitHtml below.
                    button.PostSubmitHtml = await CreateWarrantyLink(button.ModuleSetGuid);
                    break;

                case FlexButtonEnum.OpenQuoteInterop:
                    try
                    {
                        // Posts a message through a JavaScript function expected on the page.
                        await JSRuntime.InvokeVoidAsync("sendMessageToParent", "InteropRequested");
                        break;
                    }
                    catch (InvalidOperationException ex)
                    {
                        // An InvalidOperationException from JS interop, for example when interop
                        // is not yet available, is logged instead of being rethrown.
                        var log = ErrorLogHelper.CreateFromException(ex);
                        await ErrorLogManager.AddErrorLogAsync(log);
                    }
                    break;

                case FlexButtonEnum.BypassFlexRatingForInsured:
                    // Creates a manual submission for this response.
                    await FlexRatingManager.CreateManualSubmission(FlexResponseGuid);
                    break;

                case FlexButtonEnum.OpenTestPaymentPage:
                    // Fetches a payment URL and opens it in a new browser tab through JavaScript.
                    var paymentPageUrl = await ePayPolicyManager.GetTestPaymentUrl();
                    await JSRuntime.InvokeVoidAsync("openNewTab", paymentPageUrl.PaymentUrl);
                    break;
            }

            // For buttons other than the warranty link, this copies whatever PostSubmitHtml the
            // button already carried.
            PostSubmitHtml = button.PostSubmitHtml;
            // Rendering is requested explicitly. The framework's automatic re-render after the
            // click happens before the awaited work in this async void method completes.
            this.StateHasChanged();
        }

        public void RespondToButtonHelper(NewFlexPage flexPage, FlexButton item)
        {
            // Synchronous wrapper that starts RespondToButton without awaiting it, so any
            // exception it raises is not observed here.
            this.RespondToButton(flexPage, item);
        }

        public void SubmitApp()
        {
            // The navigation is client-side: forceLoad and replace are both false.
            NavManager.NavigateTo($"/MarketSummary/{FlexResponseGuid}", false, false);
        }

        private void SurveyState_OnChange()
        {
            // Each shared-state change rebuilds the table rows first, then recomputes the
            // required-answer flag from the same answers.
            GetDefaults();
            this.SynchronousAsyncForRequired();
        }

        private void SynchronousAsyncForRequired()
        {
            CheckRequiredQuestionsAnswered();
        }

        public async Task OnInputFileChanged(InputFileChangeEventArgs e)
        {
            // Limits the upload to 512000 bytes; reading a larger file makes the stream throw.
            using var stream = e.File.OpenReadStream(maxAllowedSize: 512000);
            {
                byte[] data = await FileToByteArrayAsync(stream);
                await SetUpdatedData(data);
            }
        }

        private async Task<byte[]> FileToByteArrayAsync(Stream fileStream)
        {
            using(var memoryStream = new MemoryStream())
            {
                // The whole file is buffered in memory before scanning, so memory use grows with
                // file size up to the limit above.
                await fileStream.CopyToAsync(memoryStream);
                return memoryStream.ToArray();
            }
        }

        private async Task SetUpdatedData(byte[] bytes)
        {
            var docBytes = new ZenvotraApi.Shared.Acord
            {
                FileData = bytes,
            };

            // The scanned fields are mapped onto the matching insured string components; blank
            // fields are skipped, so the existing answers stay in place.
            Acord info = await AcordManager.ScanAcordDocFromBytes(docBytes);

            foreach (var s in SurveyState.AllStringComponents)
            {
                if (s.Question.DataName == "InsuredName" && !string.IsNullOrWhiteSpace(info.InsuredAndMailingAddress))
                {
                    // Only the first line of the combined name and mailing address is kept. For
                    // example, "Name Line\nStreet Line" saves "Name Line".
                    await s.SaveNewAnswer(info.InsuredAndMailingAddress.Split('\n')[0]);
                }
                else if (s.Question.DataName == "InsuredAddress1" && !string.IsNullOrWhiteSpace(info.PremisesStreet))
                {
                    await s.SaveNewAnswer(info.PremisesStreet);
                }
                else if (s.Question.DataName == "InsuredCity" && !string.IsNullOrWhiteSpace(info.PremisesCity))
                {
                    await s.SaveNewAnswer(info.PremisesCity);
                }
                else if (s.Question.DataName == "InsuredState" && !string.IsNullOrWhiteSpace(info.PremisesState))
                {
                    await s.SaveNewAnswer(info.PremisesState);
                }
                else if (s.Question.DataName == "InsuredZip" && !string.IsNullOrWhiteSpace(info.PremisesZip))
                {
                    await s.SaveNewAnswer(info.PremisesZip);
                }
            }
        }

        private async Task CreatePriceRange()
        {
            // The quick-rater premium is wrapped in a one-element array because FindScaledAmounts
            // takes an array and returns the lowest and highest scaled values.
            var pricingResult = await FlexRatingManager.GetPricing(FlexResponseGuid);

            var convertedToDecimalArray = new[] { pricingResult.QuickRaterPremium };
            var scaledResult = ScaleNumerics.FindScaledAmounts(convertedToDecimalArray);

            // c0 formats currency with no decimals in the current culture; a scaled low of 1000
            // and a high of 1500 show as "$1,000-$1,500" under en-US. A premium of exactly 0 shows
            // the fallback message instead.
            PricingRange = pricingResult.QuickRaterPremium != 0 ? $"{scaledResult.LowestValueScaled:c0}-{scaledResult.HighestValueScaled:c0}" : "The revenue exceeds the scope of our online platform, please reach out for assistance.";
        }

        private async Task CreateSummaryDoc(Guid moduleSetGuid)
        {
            var pricingResult = await FlexRatingManager.GetPricing(FlexResponseGuid);

            var convertedToDecimalArray = new[] { pricingResult.QuickRaterPremium };
            var scaledResult = ScaleNumerics.FindScaledAmounts(convertedToDecimalArray);

            var savestate = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
            // Falls back to "Insured not entered" when the response has no InsuredName answer or
            // the answer is null.
            string insuredname = savestate.Answers.FlexAnswers.Where(f => f.QuestionDataName == "InsuredName")?.FirstOrDefault()?.Answer ?? "Insured not entered";

            // this shouldn't happen since you shouldn't be able to get to this page without being logged in
            if (UserAuth?.CurrentUser != null)
            {
                // The scaled highest value is passed before the lowest, in the argument order
                // GenerateBidSummary is called with here.
                var docInfo = await DocInfoManager.GenerateBidSummary(UserAuth.CurrentUser.AccountGuid, FlexResponseGuid, scaledResult.HighestValueScaled, scaledResult.LowestValueScaled, insuredname, moduleSetGuid);

                // The content type is taken from the document name's extension.
                string contentType = Mime.GetTypeByExtension(Path.GetExtension(docInfo.DocName));

                // The document bytes are handed to a JavaScript function that starts the browser
                // download.
                await JSRuntime.InvokeVoidAsync("downloadFileFromFileStorage", docInfo.StreamData, docInfo.DocName, contentType);
            }
        }

        public async Task<string> CreateWarrantyLink(Guid moduleSetGuid)
        {
            var inviteLinkData = await InviteLinkManager.GetKatoBindCoverageWarrantyFromFlex(FlexResponseGuid, moduleSetGuid);
            // Returns an empty string when no invite URL comes back, so nothing is shown;
            // otherwise the URL is placed into an anchor that opens in a new tab.
            return !string.IsNullOrWhiteSpace(inviteLinkData.InviteUrl) ? "<a href=\"" + inviteLinkData.InviteUrl + "\" target=\"_blank\">Warranty Questions For Insured</a>" : "";
        }

        /// <summary>
        /// Starts from true and turns false when a required question on any filtered page has no
        /// answer or only a whitespace answer. The result is pushed to SurveyState through
        /// NotifyRequiredUpdated.
        /// </summary>
        private void CheckRequiredQuestionsAnswered()
        {
            // run the check
            RequiredQuestionsAnswered = true;

            // iterate through all pages, then all questions
            List<FlexQuestion> allQuestions = SurveyState.QuestionList;
            // Once a page has set the flag false, later pages are skipped, but the remaining
            // questions of the current page are still checked.
            foreach (var page in PageList)
            {
                // breaks out when any page is false
                if (!RequiredQuestionsAnswered)
                {
                    break;
                }

                // continues to next page when none included
                if (page.DataNamesOnPage == null || page.DataNamesOnPage.Count == 0)
                {
                    continue;
                }

                // fetch the questions 
                foreach (var question in page.DataNamesOnPage)
                {
                    // match it by name instead of grabbing everything
                    FlexQuestion matchingQuestion = allQuestions != null ? allQuestions.FirstOrDefault(s => s.DataName == question) : null;
                    // Data names with no matching question are not treated as missing answers.
                    if (matchingQuestion == null)
                    {
                        continue;
                    }

                    // Only the first answer with the data name is checked, whatever its row. A
                    // required InsuredZip whose first answer is "  " therefore sets the flag
                    // false.
                    if (matchingQuestion.FlexQuestionRequired)
                    {
                        // checks for empty string
                        if (!SurveyState.FullAnswerList[FlexResponseGuid].Any(a => a.QuestionDataName == matchingQuestion.DataName) ||
                            string.IsNullOrWhiteSpace(SurveyState.FullAnswerList[FlexResponseGuid].First(a => a.QuestionDataName == matchingQuestion.DataName).Answer))
                        {
                            RequiredQuestionsAnswered = false;
                        }
                    }
                }
            }

            // Sent on every check, so subscribers see both false-to-true and true-to-false
            // changes.
            SurveyState.NotifyRequiredUpdated(RequiredQuestionsAnswered);

        }

        /// <summary>
        /// Going to a page without a row resets ActiveRowNumber to 0.
        /// </summary>
        public void NavToPage(int pageNumber)
        {
            ActivePageNumber = pageNumber;
            ActiveRowNumber = 0;
            StateHasChanged();
        }

        /// <summary>
        /// Used when a specific table row on the page should be shown.
        /// </summary>
        public void NavToPage(int pageNumber, int rowNumber)
        {
            ActivePageNumber = pageNumber;
            ActiveRowNumber = rowNumber;
            StateHasChanged();
        }

        /// <summary>
        /// A page with an empty rule is always visible. Otherwise the rule is parsed against
        /// SurveyState.VariableHolder, compiled and run each time this is called, so it sees the
        /// variables as they are at that moment.
        /// </summary>
        private bool PageVisible(NewFlexPage page)
        {
            // return when true
            if (string.IsNullOrEmpty(page.PageVisiblityRule) || new ExpressionParser(SurveyState.VariableHolder).ParseBool(page.PageVisiblityRule).Compile().Invoke())
            {
                return true;
            }
            return false;
        }

        public string GetLayoutClass(TreeLayoutEnum treeLayout)
        {
            // Each class is 12 divided by the column count; four gives col-3, so four items fill a
            // 12-unit row. Values not listed give an empty class.
            string layoutClass = treeLayout switch
            {
                TreeLayoutEnum.four => "col-3",
                TreeLayoutEnum.three => "col-4",
                TreeLayoutEnum.two => "col-6",
                TreeLayoutEnum.one => "col-12",
                _ => string.Empty,
            };

            return layoutClass;
        }

    }
    
}
