/*
 * Loads a response's save state and prepares both the shared survey state and the pages that one
 * module group shows. Initialization refills the survey state's COB factors, variables, answers,
 * factor groups, states and questions, so child components rendered for these pages read from it;
 * GetLayoutClass turns a tree layout value into Bootstrap column classes.
 */
using BlazorStrap.V5;
using FlexLibrary;
using FlexLibrary.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Flex;
using ZenvotraApi.Shared.Pathfinder;
using TorbeLia.Managers;
using TorbeLia.Services;
using TorbeLia.Shared;

namespace TorbeLia.Components;

public class ModuleComponentBase : ZenvotraComponentBase
{
    [Inject] public FlexResponseSaveStateManager FlexResponseSaveStateManager { get; set; }
    [Inject] public StateManager StateManager { get; set; }
    [Parameter] public PathfinderModuleGroup Module { get; set; }
    [Parameter] public Guid FlexResponseGuid { get; set; }
    [Parameter] public Agent PathFinderAgent { get; set; }
    [Parameter] public string Flags { get; set; }
    [Parameter] public Guid CobGuid { get; set; }
    [Parameter] public string CobName { get; set; }
    public List<NewFlexPage> PageList { get; set; } 
    public bool UseNextAndPreviousButtons { get; set; }
    public int RowNumber { get; set; }
    public bool Loading { get; set; }
    [Inject] public FlexSurveyState SurveyState { get; set; }

    protected override async Task OnInitializedAsync()
    {
        Loading = true;
        // With an empty response guid nothing is loaded, PageList stays null and only the Loading
        // flag toggles.
        if (FlexResponseGuid != Guid.Empty)
        {
            var fullSaveState = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
            // Clearing first keeps factors from an earlier response out of the shared list; each
            // rating then adds its own.
            SurveyState.CobList.Clear();
            foreach (var rating in fullSaveState.Ratings)
            {
                SurveyState.CobList.AddRange(rating.CobFactors);
            }
            
            PageList = fullSaveState.Questions.FlexSurvey.NewFlexPages.OrderBy(o => o.PageNumber).ToList();
            var pagesToShow = new List<int>();
            foreach (var pathfinderModule in Module.Modules)
            {
                pagesToShow.Add(pathfinderModule.PageToShow);
            }
            // Pages are sorted by number and kept only when some module lists them, so pages 1 to
            // 5 with modules showing 4 and 2 leave pages 2 and 4, in that order.
            PageList = PageList.Where(p => pagesToShow.Contains(p.PageNumber)).ToList();
            
            RowNumber = 0;
            var fullAnswerList = fullSaveState?.Answers?.FlexAnswers ?? new List<FlexAnswer>();
            SurveyState.VariableHolder.ClearVariables();
            // Answers are stored under this response's guid, and an absent answer list becomes an
            // empty one.
            SurveyState.FullAnswerList[FlexResponseGuid] = fullAnswerList;
            SurveyState.FactorGroups = fullSaveState?.Ratings?.SelectMany(c => c.FactorGroups)?.ToList() ?? new List<FlexFactorGroup>();
            SurveyState.States = await StateManager.GetAllStates();
            SurveyState.QuestionList.Clear();
            if(fullSaveState?.Questions?.FlexSurvey?.NewFlexPages != null )
                SurveyState.QuestionList.AddRange(fullSaveState?.Questions.FlexSurvey.FlexQuestions);
        }
        Loading = false;
        await base.OnInitializedAsync();
    }
            
    public string GetLayoutClass(TreeLayoutEnum treeLayout)
    {
        // Unlisted layout values give an empty class.
        return treeLayout switch
        {
            TreeLayoutEnum.OneThirdColumn => "col-3",
            TreeLayoutEnum.HalfColumn => "col-lg-4 col-md-6",
            TreeLayoutEnum.OneToTwoColumn => "col-6",
            TreeLayoutEnum.FullColumn => "col-12",
            _ => string.Empty
        };
    }
}
