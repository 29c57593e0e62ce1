/*
 * Shows one facility row of a survey response: its name, an assembled address, and two lists of
 * tank rows taken from the UstTankDetails and AstTankDetails child questions. Modal dialogs handle
 * editing the facility, adding, editing or cloning tanks, and deleting the facility. GetDefaults
 * runs at initialization and on each SurveyState change, rebuilding these values from
 * SurveyState.FullAnswerList for FlexResponseGuid, limited to RowNumber when that is positive. It
 * also sets the tank questions and the next UST and AST row numbers that the add and clone dialogs
 * use, so those dialogs depend on a GetDefaults pass that found at least one row. Dispose must
 * detach the OnChange handler.
 */
using FlexLibrary;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Blazored.Modal;
using Blazored.Modal.Services;
using System.ComponentModel.DataAnnotations;
using System;

namespace TorbeLia.Components;

public class FacilityOverviewDataGridComponentBase : DataTypeComponent, IDisposable
{
    public List<FlexQuestion> ChildQuestionList { get; set; } = new List<FlexQuestion>();
    public int HighestRowNumber { get; set; }
    public List<AnswerRow> AnswerRowList { get; set; } = new List<AnswerRow>();
    public string ButtonText { get; set; } = null!;


    public Guid Guid = Guid.NewGuid();




    public string FacilityName { get; set; } = null!;
    public string FacilityAddress { get; set; } = null!;


    public FlexQuestion UstTankQuestion { get; set; } = null!;
    public FlexQuestion AstTankQuestion { get; set; } = null!;

    /// <summary>
    /// Row number the next added or cloned tank receives: one past the highest existing tank row,
    /// or 1 when there are none.
    /// </summary>
    public int NextAstRowNumber { get; set; }
    public int NextUstRowNumber { get; set; }
    public List<AnswerRow> AstRowList { get; set; } = new List<AnswerRow>();
    public List<AnswerRow> UstRowList { get; set; } = new List<AnswerRow>();
    protected async override Task OnInitializedAsync()
    {
        GetDefaults();
        SurveyState.OnChange += SurveyState_OnChange;

        await base.OnInitializedAsync();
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
        HashSet<int> questionRowNumberHashSet = new();


        List<FlexAnswer> results = new();
        var potentialRowAnswers = SurveyState.FindByQuestion(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], results);

        ButtonText = string.IsNullOrWhiteSpace(Question.ButtonText) ? "Add New" : Question.ButtonText;

        if (potentialRowAnswers != null)
        {
            var rowNumberList = potentialRowAnswers.Select(s => s.RowNumber).ToList();

            // A positive RowNumber keeps only this facility's own row; 0 or less keeps every row
            // found.
            if (RowNumber > 0)
            {
                rowNumberList = rowNumberList.Where(r => r == RowNumber).ToList();
            }

            foreach (var rowNumber in rowNumberList)
            {
                questionRowNumberHashSet.Add(rowNumber);
            }
        }

     
        ChildQuestionList.Clear();
        foreach (var childQuestion in Question.ChildQuestions)
        {
            ChildQuestionList.Add(childQuestion);
        }

        AnswerRowList = new List<AnswerRow>();

        foreach (var rowNumber in questionRowNumberHashSet.OrderBy(r => r))
        {
            AnswerRowList.Add(new AnswerRow(Question, rowNumber, SurveyState, FlexResponseGuid));
        }


        Answer = Question.DataName;

        // Facility details and tank lists are refreshed only when at least one row matched;
        // otherwise they keep their earlier values.
        if (questionRowNumberHashSet.Any())
        {
            HighestRowNumber = questionRowNumberHashSet.Max();


            results = new List<FlexAnswer>();
            var fullAnswerList = SurveyState.FullAnswerList[FlexResponseGuid];
            // Each field takes the first answer in this facility's row and falls back to "???", so
            // a missing zip shows as "???" at the end of FacilityAddress.
            FacilityName = SurveyState.FindByQuestion("NameFacility", fullAnswerList, results)!.FirstOrDefault(s => s.RowNumber == RowNumber)?.Answer ?? "???";


            results = new List<FlexAnswer>();
            var facilityAddress = SurveyState.FindByQuestion("FacilityAddress", fullAnswerList, results)!.FirstOrDefault(s => s.RowNumber == RowNumber)?.Answer ?? "???";

            results = new List<FlexAnswer>();
            var facilityCity = SurveyState.FindByQuestion("FacilityCity", fullAnswerList, results)!.FirstOrDefault(s => s.RowNumber == RowNumber)?.Answer ?? "???";

            results = new List<FlexAnswer>();
            var facilityState = SurveyState.FindByQuestion("FacilityState", fullAnswerList, results)!.FirstOrDefault(s => s.RowNumber == RowNumber)?.Answer ?? "???";

            results = new List<FlexAnswer>();
            var facilityZip = SurveyState.FindByQuestion("FacilityZip", fullAnswerList, results)!.FirstOrDefault(s => s.RowNumber == RowNumber)?.Answer ?? "???";

            FacilityAddress = $"{facilityAddress} {facilityCity}, {facilityState} {facilityZip}";



            // Both child questions must exist, because their DataName is read just below; the !
            // only silences the nullability warning.
            UstTankQuestion = ChildQuestionList.FirstOrDefault(s => s.DataName == "UstTankDetails")!;
            AstTankQuestion = ChildQuestionList.FirstOrDefault(s => s.DataName == "AstTankDetails")!;

            results = new List<FlexAnswer>();
            // This overload takes the facility's row number and returns one answer, or null, whose
            // ChildAnswers hold the tank answers.
            var astAnswers = SurveyState.FindByQuestion(AstTankQuestion.DataName, fullAnswerList, RowNumber);


            // Child rows 1, 1 and 3 give 4; a null answer or null children give 0 + 1 = 1.
            NextAstRowNumber = (astAnswers?.ChildAnswers?.MaxBy(q => q.RowNumber)?.RowNumber ?? 0) + 1;

            // When no answer is found, the earlier AstRowList is kept as it was.
            if (astAnswers != null)
            {
              
                AstRowList = new List<AnswerRow>();
               
                // Grouping by row number makes each tank one AnswerRow built from all answers in
                // that row.
                foreach (var ast in astAnswers.ChildAnswers.GroupBy(c=> c.RowNumber))
                {
                    AstRowList.Add(new AnswerRow(ast));
                }
            }

            results = new List<FlexAnswer>();
            var ustAnswers = SurveyState.FindByQuestion(UstTankQuestion.DataName, fullAnswerList, RowNumber);
            NextUstRowNumber = (ustAnswers?.ChildAnswers?.MaxBy(q => q.RowNumber)?.RowNumber ?? 0) + 1;


            if (ustAnswers != null)
            {
              
                UstRowList = new List<AnswerRow>();
                foreach (var u in ustAnswers.ChildAnswers.GroupBy(c => c.RowNumber))
                {
                    UstRowList.Add(new AnswerRow(u));
                }
            }



        }
       
        DetermineWidth();
        DetermineVisibility();

        // The render request goes through InvokeAsync because this also runs from the OnChange
        // event.
        InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }

    public async Task Open()
    {
        Answer = Question.DataName;
        var parameters = new ModalParameters();
        // The facility's own row serves as both parent and row, so the dialog edits this
        // facility's answers.
        parameters.Add(nameof(VerticalDataGridComponent.ParentRowNumber), RowNumber);
        parameters.Add(nameof(VerticalDataGridComponent.QuestionList), QuestionList);
        parameters.Add(nameof(VerticalDataGridComponent.FlexResponseGuid), FlexResponseGuid);
        parameters.Add(nameof(VerticalDataGridComponent.Question), Question);
        parameters.Add(nameof(VerticalDataGridComponent.RowNumber), RowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Edit Facility", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }



    public async Task AddUst()
    {
        Answer = Question.DataName;
        var parameters = BuildModalParameters(UstTankQuestion, NextUstRowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Add UST", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async Task AddAst()
    {
        Answer = Question.DataName;
        var parameters = BuildModalParameters(AstTankQuestion, NextAstRowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Add AST", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async Task EditUst(int rowNumber)
    {
        Answer = Question.DataName;
        var parameters = BuildModalParameters(UstTankQuestion, rowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Edit UST", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }


    /// <summary>
    /// A clone targets the next free UST row, and CloneTankComponent receives the source row as
    /// ClonedFrom.
    /// </summary>
    public async Task CloneUst(int rowNumber)
    {
        var parameters = BuildModalParameters(UstTankQuestion, NextUstRowNumber);

        parameters.Add("ClonedFrom", rowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<CloneTankComponent>($"Clone UST", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async Task CloneAst(int rowNumber)
    {
        var parameters = BuildModalParameters(AstTankQuestion, NextAstRowNumber);

        parameters.Add("ClonedFrom", rowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<CloneTankComponent>($"Clone AST", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }

    /// <summary>
    /// DeleteFacilityComponent receives this component with its RowNumber and ParentRowNumber, and
    /// does the confirming and removing.
    /// </summary>
    public async void DeleteFacility()
    {
        var parameters = new ModalParameters();
        parameters.Add(nameof(DeleteFacilityComponent.RowNumber), RowNumber);
        parameters.Add(nameof(DeleteFacilityComponent.DataTypeComponent), this);
        parameters.Add(nameof(DeleteFacilityComponent.ParentRowNumber), ParentRowNumber);
        parameters.Add(nameof(DeleteFacilityComponent.Question), Question);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<DeleteFacilityComponent>($"Delete Facility", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async void DeleteUstTank(int rowNumber)
    {
        // Single throws unless exactly one listed tank has this row number.
        var tankToDelete = UstRowList.Single(u => u.CurrentRow == rowNumber);
        // The tank leaves the local list first; DeleteRow then gets the same row, the parent row,
        // the UST question and the removed AnswerRow.
        UstRowList.Remove(tankToDelete);


        await DeleteRow(rowNumber, ParentRowNumber, UstTankQuestion, tankToDelete);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async void DeleteAstTank(int rowNumber)
    {
        // Single throws unless exactly one listed AST tank has this row number.
        var tankToDelete = AstRowList.Single(u => u.CurrentRow == rowNumber);
        AstRowList.Remove(tankToDelete);


        await DeleteRow(rowNumber, ParentRowNumber, AstTankQuestion, tankToDelete);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    public async void EditAst(int rowNumber)
    {
        Answer = Question.DataName;
        var parameters = BuildModalParameters(AstTankQuestion, rowNumber);

        var modalOptions = new ModalOptions
        {
            Size = ModalSize.ExtraLarge,
            Position = ModalPosition.TopCenter
        };

        Modal.Show<VerticalDataGridComponent>($"Edit AST", parameters, modalOptions);

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }

    /// <summary>
    /// Every tank dialog gets this facility's RowNumber as ParentRowNumber, while Question and
    /// RowNumber pick the tank question and the tank row.
    /// </summary>
    private ModalParameters BuildModalParameters(FlexQuestion parentQuestion, int rowNumber)
    {
        var parameters = new ModalParameters();
        parameters.Add(nameof(VerticalDataGridComponent.ParentRowNumber), RowNumber);
        parameters.Add(nameof(VerticalDataGridComponent.QuestionList), QuestionList);
        parameters.Add(nameof(VerticalDataGridComponent.FlexResponseGuid), FlexResponseGuid);
        parameters.Add(nameof(VerticalDataGridComponent.Question), parentQuestion);
        parameters.Add(nameof(VerticalDataGridComponent.RowNumber), rowNumber);

        return parameters;
    }

    /// <summary>
    /// Appends a row in memory only, so HighestRowNumber 4 appends row 5 and becomes 5.
    /// </summary>
    public void AddNewRowClicked()
    {
        AnswerRowList.Add(new AnswerRow(Question, HighestRowNumber + 1, SurveyState, FlexResponseGuid));
        HighestRowNumber++;
    }

    public async Task DeleteRowClicked(AnswerRow row)
    {
        AnswerRowList.Remove(row);
        await DeleteAnswer();
    }
}
