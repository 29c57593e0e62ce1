/*
 * Renders a multi-page questionnaire as Bootstrap-style tabs and panes, reading state that is not
 * declared in this class: PageList, SurveyState, ActivePageNumber, ActiveRowNumber, the button
 * collections, insured matches and status messages. When there is more than one page, a tab strip
 * links to each page. Pages keyed in QuestionsWithTableGrandChildren also get one sublink per
 * answer row. Each page pane shows one child input component per question, chosen by the
 * question's data type, followed by configurable buttons, status messages and Back/Next controls.
 * A separate pane is then added for every answer row. Clicks call NavToPage,
 * RespondToButtonHelper, SubmitApp, OnInputFileChanged or LinkedInsuredHandler through
 * EventCallbacks, and Blazor re-renders the component once each callback finishes.
 */
using BlazorStrap;
using FlexLibrary;
using FlexLibrary.Enums;
using FlexLibrary.Models;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
    /// <summary>
    /// The class holds only the BuildRenderTree override; every field, flag and handler it uses
    /// comes from outside this body, so changes to that state must keep the names and types read
    /// here.
    /// </summary>
    public class FlexComponent : FlexComponentBase
    {
        #region Html Code
        /// <summary>
        /// The first argument to each builder call is a sequence number that the renderer uses to
        /// match frames between renders. The numbers rise from 0 to 241 and each call site keeps
        /// its own fixed number, so any new call needs a fresh number rather than one that shifts
        /// or reuses an existing one.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // While Loading is true, none of the page collections below are read, and the only
            // output is the style block at the end of the method.
            if (!Loading)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "col-12");
                __builder.AddAttribute(2, "b-v335jv0t7l");
                // The tab strip is built only for two or more pages; with one page its pane still
                // renders below, but there are no links to switch to it.
                if (System.Linq.Enumerable.Count(PageList) > 1)
                {
                    __builder.OpenElement(3, "div");
                    __builder.AddAttribute(4, "class", "nav flex-row survey-prog-nav");
                    __builder.AddAttribute(5, "id", "surveyLayoutTab");
                    __builder.AddAttribute(6, "role", "tablist");
                    __builder.AddAttribute(7, "aria-orientation", "horizontal");
                    __builder.AddAttribute(8, "b-v335jv0t7l");
                    // Each page yields a link whose id and target are built from its page number;
                    // for page 2 these are v-pills-2-tab and #v-pills-2, which match the id and
                    // aria-labelledby that the pane loop further down writes for the same page.
                    foreach (var flexItem in PageList)
                    {
                        __builder.OpenElement(9, "a");
                        // The lambda captures this iteration's flexItem, so each link navigates to
                        // its own page; here NavToPage gets only the page number, while the row
                        // sublinks below also pass a row.
                        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(10, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                        {
                            NavToPage(flexItem.PageNumber);
                        }));
                        // A page link counts as active only when its page is ActivePageNumber and
                        // ActiveRowNumber is 0, so row 0 stands for the page itself; when a row is
                        // active, the page link loses its highlight and the matching sublink gains
                        // it.
                        __builder.AddAttribute(11, "class", "nav-link " + ((flexItem.PageNumber == ActivePageNumber && ActiveRowNumber == 0) ? "active" : ""));
                        __builder.AddAttribute(12, "id", "v-pills-" + flexItem.PageNumber + "-tab");
                        __builder.AddAttribute(13, "data-bs-toggle", "pill");
                        __builder.AddAttribute(14, "data-bs-target", "#v-pills-" + flexItem.PageNumber);
                        __builder.AddAttribute(15, "type", "button");
                        __builder.AddAttribute(16, "role", "tab");
                        __builder.AddAttribute(17, "aria-controls", "v-pills-" + flexItem.PageNumber);
                        __builder.AddAttribute(18, "aria-selected", "true");
                        __builder.AddAttribute(19, "b-v335jv0t7l");
                        __builder.AddContent(20, flexItem.PageTitle);
                        __builder.CloseElement();
                        // Pages keyed in QuestionsWithTableGrandChildren get one sublink per
                        // answer row, placed right after their page link. AnswerRowList is indexed
                        // with the same page number, so it must hold an entry for every page that
                        // has a key there.
                        if (System.Linq.Enumerable.Any(QuestionsWithTableGrandChildren, q => q.Key == flexItem.PageNumber))
                        {
                            foreach (var answer in AnswerRowList[flexItem.PageNumber])
                            {
                                __builder.OpenElement(21, "a");
                                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(22, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                                {
                                    // Captures this answer's CurrentRow together with the page, so
                                    // the click selects that row's pane rather than the page pane.
                                    NavToPage(flexItem.PageNumber, answer.CurrentRow);
                                }));
                                // A sublink is active when both ActivePageNumber and
                                // ActiveRowNumber match. An answer row whose CurrentRow is 0 would
                                // therefore be highlighted at the same time as its page link.
                                __builder.AddAttribute(23, "class", "nav-link sublink " + ((flexItem.PageNumber == ActivePageNumber && ActiveRowNumber == answer.CurrentRow) ? "active" : ""));
                                // For page 4, row 2, the id is v-pills-4-2-tab and the target is
                                // #v-pills-4-2, matching the row pane that the final loop renders
                                // with id v-pills-4-2.
                                __builder.AddAttribute(24, "id", "v-pills-" + flexItem.PageNumber + "-" + answer.CurrentRow + "-tab");
                                __builder.AddAttribute(25, "data-bs-toggle", "pill");
                                __builder.AddAttribute(26, "data-bs-target", "#v-pills-" + flexItem.PageNumber + "-" + answer.CurrentRow);
                                __builder.AddAttribute(27, "type", "button");
                                __builder.AddAttribute(28, "role", "tab");
                                __builder.AddAttribute(29, "aria-controls", "v-pills-" + flexItem.PageNumber + "-" + answer.CurrentRow);
                                __builder.AddAttribute(30, "b-v335jv0t7l");
                                __builder.AddContent(31, answer.RowLabel);
                                __builder.CloseElement();
                            }
                        }
                    }
                    // Closes the tab strip opened at the start of the multi-page branch.
                    __builder.CloseElement();
                }
                // A single tab-content container holds the page panes first and the answer-row
                // panes after them; both sets share the v-pills id scheme, so page numbers and row
                // numbers together must stay unique across them.
                __builder.OpenElement(32, "div");
                __builder.AddAttribute(33, "class", "mx-2 tab-content");
                __builder.AddAttribute(34, "id", "superLayoutTabContent");
                __builder.AddAttribute(35, "b-v335jv0t7l");
                foreach (var flexPage in PageList)
                {
                    __builder.OpenElement(36, "div");
                    // A page pane is shown ("active show") under the same rule as its link:
                    // matching page and ActiveRowNumber 0. If the active state points at a row,
                    // every page pane is hidden and a row pane is shown instead.
                    __builder.AddAttribute(37, "class", "tab-pane fade " + ((flexPage.PageNumber == ActivePageNumber && ActiveRowNumber == 0) ? "active show" : ""));
                    __builder.AddAttribute(38, "id", "v-pills-" + flexPage.PageNumber);
                    __builder.AddAttribute(39, "role", "tabpanel");
                    __builder.AddAttribute(40, "aria-labelledby", "v-pills-" + flexPage.PageNumber + "-tab");
                    __builder.AddAttribute(41, "b-v335jv0t7l");
                    __builder.OpenElement(42, "div");
                    __builder.AddAttribute(43, "class", "row");
                    __builder.AddAttribute(44, "b-v335jv0t7l");
                    // When DataNamesOnPage is null, the pane's content row stays empty: no
                    // questions, buttons, messages or insured picker appear, but the Back/Next row
                    // below is still rendered.
                    if (flexPage.DataNamesOnPage != null)
                    {
                        foreach (var questionName in flexPage.DataNamesOnPage)
                        {
                            // Each name is looked up by DataName in SurveyState.QuestionList, and
                            // the first match wins if names repeat; a name with no match is
                            // skipped without output. The child component is handed QuestionList,
                            // not SurveyState.QuestionList.
                            var flexQuestion = System.Linq.Enumerable.FirstOrDefault(SurveyState.QuestionList, s => s.DataName == questionName);
                            if (flexQuestion != null)
                            {
                                // The data type picks the child component, and every branch passes
                                // the same three parameters: QuestionList, FlexResponseGuid and
                                // the matched question. Supporting another type means adding a
                                // branch with sequence numbers of its own.
                                if (flexQuestion.DataType == FlexDataTypeEnum.Date)
                                {
                                    __builder.OpenComponent<DateComponent>(45);
                                    __builder.AddComponentParameter(46, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(47, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(48, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.String)
                                {
                                    __builder.OpenComponent<StringComponent>(49);
                                    __builder.AddComponentParameter(50, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(51, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(52, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.Numeric)
                                {
                                    __builder.OpenComponent<NumericComponent>(53);
                                    __builder.AddComponentParameter(54, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(55, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(56, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.Money)
                                {
                                    __builder.OpenComponent<MoneyComponent>(57);
                                    __builder.AddComponentParameter(58, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(59, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(60, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.YesNo)
                                {
                                    __builder.OpenComponent<SingleBoolComponent>(61);
                                    __builder.AddComponentParameter(62, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(63, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(64, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.Time)
                                {
                                    // Time questions render BodyComponent, with the same
                                    // parameters as the other branches.
                                    __builder.OpenComponent<BodyComponent>(65);
                                    __builder.AddComponentParameter(66, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(67, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(68, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.Multiselect)
                                {
                                    // Multiselect questions render ComboboxComponent.
                                    __builder.OpenComponent<ComboboxComponent>(69);
                                    __builder.AddComponentParameter(70, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(71, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(72, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.CollectionTable)
                                {
                                    // CollectionTable questions render DataGridComponent; the
                                    // per-row grids of pages listed in
                                    // QuestionsWithTableGrandChildren are rendered separately in
                                    // the final loop.
                                    __builder.OpenComponent<DataGridComponent>(73);
                                    __builder.AddComponentParameter(74, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(75, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(76, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.ZipCode)
                                {
                                    __builder.OpenComponent<ZipCodeComponent>(77);
                                    __builder.AddComponentParameter(78, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(79, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(80, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.Video)
                                {
                                    __builder.OpenComponent<VideoComponent>(81);
                                    __builder.AddComponentParameter(82, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(83, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(84, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else if (flexQuestion.DataType == FlexDataTypeEnum.PricingTable)
                                {
                                    // PricingTable questions render MatchMyCoverageComponent.
                                    __builder.OpenComponent<MatchMyCoverageComponent>(85);
                                    __builder.AddComponentParameter(86, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                                    __builder.AddComponentParameter(87, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                                    __builder.AddComponentParameter(88, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(flexQuestion));
                                    __builder.CloseComponent();
                                }
                                else
                                {
                                    // For any other data type, a paragraph naming the type is
                                    // shown in place of an input, so the question stays visible
                                    // but cannot be answered here.
                                    __builder.OpenElement(89, "p");
                                    __builder.AddAttribute(90, "b-v335jv0t7l");
                                    __builder.AddContent(91, "Failed to find a componenet to render ");
                                    __builder.AddContent(92, flexQuestion.DataType);
                                    __builder.CloseElement();
                                }
                            }
                        }
                        // Page-defined buttons appear only when the page has a FlexButtons
                        // collection and UseNextAndPreviousButtons is false; otherwise navigation
                        // relies only on the Back/Next row further down.
                        if (flexPage?.FlexButtons != null && !UseNextAndPreviousButtons)
                        {
                            // Buttons are ordered by SortOrder; because Enumerable.OrderBy is a
                            // stable sort, buttons with equal SortOrder keep the order they have
                            // in FlexButtons.
                            foreach (var item in System.Linq.Enumerable.OrderBy(flexPage.FlexButtons, f => f.SortOrder))
                            {
                                // These per-button copies are what the click lambdas capture, so
                                // each rendered button passes its own page and button to
                                // RespondToButtonHelper.
                                var localItem = item;
                                var localFlexPage = flexPage;
                                // Every button sits left-aligned unless its ButtonAlignment is
                                // Right; there is no other alignment case.
                                string alignment = "justify-content-start";
                                if (item.ButtonAlignment == FlexButtonAlignmentEnum.Right)
                                {
                                    alignment = "justify-content-end";
                                }
                                __builder.OpenElement(93, "div");
                                __builder.AddAttribute(94, "class", "col-12");
                                __builder.AddAttribute(95, "b-v335jv0t7l");
                                __builder.OpenElement(96, "div");
                                __builder.AddAttribute(97, "class", "d-flex " + alignment);
                                __builder.AddAttribute(98, "b-v335jv0t7l");
                                // Submit buttons are hidden entirely while FlagEnums contains
                                // RequiredInsuredForNbs or IsCleared is true; the wrapping divs
                                // are still emitted, so an empty row takes its place.
                                if (item.ButtonActionId == FlexButtonEnum.Submit)
                                {
                                    if (!System.Linq.Enumerable.Any(FlagEnums, c => c == PathfinderFlagEnum.RequiredInsuredForNbs) && !IsCleared)
                                    {
                                        // The Button style renders a BlazorStrap primary button;
                                        // any other style falls through to a plain link.
                                        if (localItem.ButtonStyle == ButtonStyleEnum.Button)
                                        {
                                            __builder.OpenComponent<BlazorStrap.V5.BSButton>(99);
                                            __builder.AddComponentParameter(100, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorStrap.BSColor>(BlazorStrap.BSColor.Primary));
                                            __builder.AddComponentParameter(101, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                                            {
                                                RespondToButtonHelper(localFlexPage, localItem);
                                            }));
                                            __builder.AddAttribute(102, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                                            {
                                                __builder2.AddContent(103, localItem.ButtonText);
                                            }));
                                            __builder.CloseComponent();
                                        }
                                        else
                                        {
                                            __builder.OpenElement(104, "a");
                                            // A link whose text, lower-cased and trimmed, equals
                                            // "submit" gets the Bootstrap d-none class and is
                                            // hidden. For example, " Submit " becomes "submit" and
                                            // is hidden, while "Submit now" gets submitShow and
                                            // stays visible. A null ButtonText would throw at
                                            // ToLower.
                                            __builder.AddAttribute(105, "class", localItem.ButtonText.ToLower().Trim() == "submit" ? "d-none" : "submitShow");
                                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(106, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                                            {
                                                RespondToButtonHelper(localFlexPage, localItem);
                                            }));
                                            __builder.AddAttribute(107, "href", "#");
                                            // preventDefault on the click stops the "#" href from
                                            // changing the URL or scrolling, so only
                                            // RespondToButtonHelper reacts.
                                            Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventPreventDefaultAttribute(__builder, 108, "onclick", true);
                                            __builder.AddAttribute(109, "b-v335jv0t7l");
                                            __builder.AddContent(110, localItem.ButtonText);
                                            __builder.CloseElement();
                                        }
                                    }
                                }
                                else if (item.ButtonActionId == FlexButtonEnum.Clear)
                                {
                                    // The Clear action renders a label styled as a button and tied
                                    // by for="fileInput" to a hidden InputFile; clicking the label
                                    // opens the browser's file picker. If a page has two Clear
                                    // buttons, both inputs share the id, and both labels target
                                    // the first one in the document.
                                    __builder.OpenComponent<BlazorStrap.V5.BSLabel>(111);
                                    __builder.AddComponentParameter(112, "class", "btn btn-primary");
                                    __builder.AddComponentParameter(113, "style", "display:block");
                                    __builder.AddComponentParameter(114, "for", "fileInput");
                                    __builder.AddAttribute(115, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                                    {
                                        __builder2.AddContent(116, item.ButtonText);
                                    }));
                                    __builder.CloseComponent();
                                    __builder.AddMarkupContent(117, "\r\n                                                ");
                                    __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputFile>(118);
                                    __builder.AddComponentParameter(119, "id", "fileInput");
                                    // The chosen files reach OnInputFileChanged as
                                    // InputFileChangeEventArgs; RespondToButtonHelper is not
                                    // called for this action.
                                    __builder.AddComponentParameter(120, "OnChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>(this, OnInputFileChanged)));
                                    __builder.AddComponentParameter(121, "style", "display:none;");
                                    __builder.CloseComponent();
                                }
                                else if (item.ButtonActionId != FlexButtonEnum.Submit)
                                {
                                    if (localItem.ButtonStyle == ButtonStyleEnum.Button)
                                    {
                                        __builder.OpenComponent<BlazorStrap.V5.BSButton>(122);
                                        __builder.AddComponentParameter(123, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorStrap.BSColor>(BlazorStrap.BSColor.Primary));
                                        __builder.AddComponentParameter(124, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                                        {
                                            RespondToButtonHelper(localFlexPage, localItem);
                                        }));
                                        __builder.AddAttribute(125, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                                        {
                                            __builder2.AddContent(126, localItem.ButtonText);
                                        }));
                                        __builder.CloseComponent();
                                    }
                                    else
                                    {
                                        __builder.OpenElement(127, "a");
                                        // The same text rule applies as for Submit links: a text
                                        // of "submit", after lower-casing and trimming, hides the
                                        // link with d-none.
                                        __builder.AddAttribute(128, "class", localItem.ButtonText.ToLower().Trim() == "submit" ? "d-none" : "submitShow");
                                        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(129, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                                        {
                                            RespondToButtonHelper(localFlexPage, localItem);
                                        }));
                                        __builder.AddAttribute(130, "href", "#");
                                        Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventPreventDefaultAttribute(__builder, 131, "onclick", true);
                                        __builder.AddAttribute(132, "b-v335jv0t7l");
                                        __builder.AddContent(133, localItem.ButtonText);
                                        __builder.CloseElement();
                                    }
                                }
                                // Closes the d-flex alignment div and then the col-12 wrapper
                                // opened for this button.
                                __builder.CloseElement();
                                __builder.CloseElement();
                            }
                        }
                        __builder.OpenElement(134, "div");
                        __builder.AddAttribute(135, "class", "col-12");
                        __builder.AddAttribute(136, "b-v335jv0t7l");
                        // PostSubmitHtml is cast to MarkupString, so its text is inserted as raw
                        // HTML instead of being encoded. Since this block is inside the page loop,
                        // the same markup is repeated in every page pane that has questions.
                        __builder.AddContent(137, (Microsoft.AspNetCore.Components.MarkupString)PostSubmitHtml);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(138, "\r\n                            ");
                        __builder.OpenElement(139, "div");
                        __builder.AddAttribute(140, "class", "col-12 d-flex justify-content-end");
                        __builder.AddAttribute(141, "b-v335jv0t7l");
                        // PricingRange is added as ordinary content, so it is text-encoded and
                        // right-aligned; like the other status output, it appears in every pane,
                        // and only the active one is visible.
                        __builder.AddContent(142, PricingRange);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(143, "\r\n                            ");
                        __builder.OpenElement(144, "div");
                        __builder.AddAttribute(145, "class", "col-12");
                        __builder.AddAttribute(146, "b-v335jv0t7l");
                        // The required-fields notice depends only on ShowRequiredMessage, not on
                        // which page the pane belongs to.
                        if (ShowRequiredMessage)
                        {
                            __builder.AddMarkupContent(147, "<p b-v335jv0t7l>Insured Name, Address and Zip Code are required</p>");
                        }
                        // The picker appears only when two or more insureds match; with zero or
                        // one match, no selection is offered.
                        if (MatchingInsureds.Count > 1)
                        {
                            __builder.AddMarkupContent(148, "<p b-v335jv0t7l>Multiple insureds were found, please choose from the following</p>\r\n                                    ");
                            __builder.OpenComponent<BlazorStrap.V5.BSInput<System.Guid>>(149);
                            __builder.AddComponentParameter(150, "InputType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorStrap.InputType>(BlazorStrap.InputType.Select));
                            __builder.AddComponentParameter(151, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(LinkedInsuredGuid));
                            // The select shows LinkedInsuredGuid and reports changes to
                            // LinkedInsuredHandler instead of assigning the field here, so the
                            // option selected on the next render is whatever that handler leaves
                            // in LinkedInsuredGuid.
                            __builder.AddComponentParameter(152, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Guid>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Guid>(this, LinkedInsuredHandler)));
                            __builder.AddAttribute(153, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                            {
                                foreach (var insured in MatchingInsureds)
                                {
                                    __builder2.OpenElement(154, "option");
                                    // Each option's value is the insured's Guid, which BSInput
                                    // converts back to a Guid when passing a change to
                                    // ValueChanged.
                                    __builder2.AddAttribute(155, "value", insured.InsuredGuid);
                                    __builder2.AddAttribute(156, "b-v335jv0t7l");
                                    __builder2.AddContent(157, insured.Name);
                                    __builder2.CloseElement();
                                }
                            }));
                            __builder.CloseComponent();
                        }
                        __builder.OpenElement(158, "p");
                        __builder.AddAttribute(159, "b-v335jv0t7l");
                        // ClearanceMessage is always written inside its own paragraph, so an empty
                        // or null message leaves an empty paragraph rather than removing the
                        // element.
                        __builder.AddContent(160, ClearanceMessage);
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                    // Closes the pane's content row; the navigation row below belongs to the same
                    // pane.
                    __builder.CloseElement();
                    __builder.AddMarkupContent(161, "\r\n                    ");
                    __builder.OpenElement(162, "div");
                    __builder.AddAttribute(163, "class", "row mt-2");
                    __builder.AddAttribute(164, "b-v335jv0t7l");
                    // Back/Next controls appear only with two or more pages, which guarantees a
                    // neighbouring page exists for every button rendered below.
                    if (System.Linq.Enumerable.Count(PageList) > 1)
                    {
                        // The branches are: a middle page gets Back and Next, the last page gets
                        // Back and Next Step, and the first page gets Next only. With pages A, B,
                        // C, page B takes the first branch, C the second and A the third.
                        if (System.Linq.Enumerable.First(PageList) != flexPage && System.Linq.Enumerable.Last(PageList) != flexPage)
                        {
                            __builder.OpenElement(165, "div");
                            __builder.AddAttribute(166, "class", "col-6");
                            __builder.AddAttribute(167, "b-v335jv0t7l");
                            __builder.OpenElement(168, "Button");
                            __builder.AddAttribute(169, "Class", "btn btn-secondary flexTabChangeAlert");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(170, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                // The previous page is the last page before this one: for pages A,
                                // B, C and current page B, TakeWhile yields [A] and Last gives A.
                                // The first page never reaches this call, because there TakeWhile
                                // would be empty and Last would throw.
                                NavToPage(System.Linq.Enumerable.Last(System.Linq.Enumerable.TakeWhile(PageList, t => !(t == flexPage))).PageNumber);
                            }));
                            __builder.AddAttribute(171, "b-v335jv0t7l");
                            __builder.AddMarkupContent(172, "\r\n                                        Back to ");
                            // The label repeats the same previous-page lookup for its title, so
                            // the text names the page that the click navigates to.
                            __builder.AddContent(173, System.Linq.Enumerable.Last(System.Linq.Enumerable.TakeWhile(PageList, t => !(t == flexPage))).PageTitle);
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.OpenElement(174, "div");
                            __builder.AddAttribute(175, "class", "col-6");
                            __builder.AddAttribute(176, "b-v335jv0t7l");
                            __builder.OpenElement(177, "Button");
                            __builder.AddAttribute(178, "Class", "btn btn-secondary flexTabChangeAlert float-end");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(179, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                // The next page is the second element from this page onward: for
                                // pages A, B, C and current page B, SkipWhile yields [B, C] and
                                // ElementAt(1) gives C. The last page never reaches this call,
                                // because there ElementAt(1) would be out of range.
                                NavToPage(System.Linq.Enumerable.ElementAt(System.Linq.Enumerable.SkipWhile(PageList, t => !(t == flexPage)), 1).PageNumber);
                            }));
                            __builder.AddAttribute(180, "b-v335jv0t7l");
                            __builder.AddContent(181, "Next");
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                        else if (System.Linq.Enumerable.Last(PageList) == flexPage)
                        {
                            __builder.OpenElement(182, "div");
                            __builder.AddAttribute(183, "class", "col-6");
                            __builder.AddAttribute(184, "b-v335jv0t7l");
                            __builder.OpenElement(185, "Button");
                            __builder.AddAttribute(186, "Class", "btn btn-secondary flexTabChangeAlert");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(187, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                NavToPage(System.Linq.Enumerable.Last(System.Linq.Enumerable.TakeWhile(PageList, t => !(t == flexPage))).PageNumber);
                            }));
                            __builder.AddAttribute(188, "b-v335jv0t7l");
                            __builder.AddMarkupContent(189, "\r\n                                        Back to ");
                            __builder.AddContent(190, System.Linq.Enumerable.Last(System.Linq.Enumerable.TakeWhile(PageList, t => !(t == flexPage))).PageTitle);
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(191, "\r\n                                ");
                            __builder.OpenElement(192, "div");
                            __builder.AddAttribute(193, "class", "col-6");
                            __builder.AddAttribute(194, "b-v335jv0t7l");
                            __builder.OpenElement(195, "Button");
                            __builder.AddAttribute(196, "id", "flexSubmitButtonAlert");
                            __builder.AddAttribute(197, "Class", "btn btn-primary float-end");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(198, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                // Next Step navigates nowhere by itself; any navigation after
                                // submitting is up to SubmitApp.
                                SubmitApp();
                            }));
                            __builder.AddAttribute(199, "b-v335jv0t7l");
                            __builder.AddContent(200, "Next Step");
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                        else
                        {
                            // Only the first page remains here, so a single full-width Next
                            // button, using the same next-page lookup, is all it gets.
                            __builder.OpenElement(201, "div");
                            __builder.AddAttribute(202, "class", "col-12");
                            __builder.AddAttribute(203, "b-v335jv0t7l");
                            __builder.OpenElement(204, "Button");
                            __builder.AddAttribute(205, "Class", "btn btn-secondary flexTabChangeAlert float-end");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(206, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                NavToPage(System.Linq.Enumerable.ElementAt(System.Linq.Enumerable.SkipWhile(PageList, t => !(t == flexPage)), 1).PageNumber);
                            }));
                            __builder.AddAttribute(207, "b-v335jv0t7l");
                            __builder.AddMarkupContent(208, "\r\n                                        Next\r\n                                    ");
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                    }
                    __builder.CloseElement();
                    // Closes the page's tab pane, which holds both the content row and the
                    // navigation row.
                    __builder.CloseElement();
                }
                // A second pass over PageList adds one pane per answer row for pages keyed in
                // QuestionsWithTableGrandChildren, inside the same tab-content container as the
                // page panes.
                foreach (var flexPage in PageList)
                {
                    if (System.Linq.Enumerable.Any(QuestionsWithTableGrandChildren, q => q.Key == flexPage.PageNumber))
                    {
                        // One question per page is stored in QuestionsWithTableGrandChildren; that
                        // question is reused for every answer row of the page, and the rows are
                        // told apart only by RowNumber.
                        var value = QuestionsWithTableGrandChildren[flexPage.PageNumber];
                        foreach (var answer in AnswerRowList[flexPage.PageNumber])
                        {
                            __builder.OpenElement(209, "div");
                            // A row pane is shown only when both ActivePageNumber and
                            // ActiveRowNumber match; its id, such as v-pills-4-2 for page 4 row 2,
                            // matches the sublink target built in the tab strip.
                            __builder.AddAttribute(210, "class", "tab-pane fade " + ((flexPage.PageNumber == ActivePageNumber && ActiveRowNumber == answer.CurrentRow) ? "active show" : ""));
                            __builder.AddAttribute(211, "id", "v-pills-" + flexPage.PageNumber + "-" + answer.CurrentRow);
                            __builder.AddAttribute(212, "role", "tabpanel");
                            __builder.AddAttribute(213, "aria-labelledby", "v-pills-" + flexPage.PageNumber + "-" + answer.CurrentRow + "-tab");
                            __builder.AddAttribute(214, "b-v335jv0t7l");
                            // FacilityOverviewDataGridComponent receives the row number along with
                            // the same QuestionList and FlexResponseGuid that the page-level
                            // inputs get.
                            __builder.OpenComponent<FacilityOverviewDataGridComponent>(215);
                            __builder.AddComponentParameter(216, "RowNumber", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(answer.CurrentRow));
                            __builder.AddComponentParameter(217, "QuestionList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<FlexLibrary.FlexQuestion>>(QuestionList));
                            __builder.AddComponentParameter(218, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                            __builder.AddComponentParameter(219, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(value));
                            __builder.CloseComponent();
                            __builder.AddMarkupContent(220, "\r\n                            ");
                            __builder.OpenElement(221, "div");
                            __builder.AddAttribute(222, "class", "row");
                            __builder.AddAttribute(223, "b-v335jv0t7l");
                            __builder.OpenElement(224, "div");
                            __builder.AddAttribute(225, "class", "col-4");
                            __builder.AddAttribute(226, "b-v335jv0t7l");
                            __builder.OpenElement(227, "Button");
                            __builder.AddAttribute(228, "Class", "m-1 text-center btn btn-secondary flexTabChangeAlert");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(229, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                // The back button always navigates to page number 3, whichever
                                // page this row belongs to, and passes no row number.
                                NavToPage(3);
                            }));
                            __builder.AddAttribute(230, "b-v335jv0t7l");
                            __builder.AddContent(231, "Back to Facilities Overview");
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(232, "\r\n                                <div class=\"col-5\" b-v335jv0t7l></div>\r\n                                ");
                            __builder.OpenElement(233, "div");
                            __builder.AddAttribute(234, "class", "col-3");
                            __builder.AddAttribute(235, "b-v335jv0t7l");
                            __builder.OpenElement(236, "Button");
                            __builder.AddAttribute(237, "Class", "m-1 text-center btn btn-primary flexTabChangeAlert float-end");
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(238, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                            {
                                // The row pane's Submit calls SubmitApp directly, the same action
                                // as the Next Step button on the last page.
                                SubmitApp();
                            }));
                            __builder.AddAttribute(239, "b-v335jv0t7l");
                            __builder.AddContent(240, "Submit");
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                    }
                }
                // Closes the tab-content container and then the outer col-12 wrapper opened at the
                // start of the non-loading branch.
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The style block sits outside the Loading check, so it is emitted on every render. It
            // underlines active links and colours them; this covers the tab links and sublinks
            // given the active class above.
            __builder.AddMarkupContent(241, "<style b-v335jv0t7l>\r\n\r\n        a.active {\r\n        text-decoration: underline;\r\n        color: mediumseagreen;\r\n        }\r\n\r\n</style>");
        }
        #endregion
    }
}
