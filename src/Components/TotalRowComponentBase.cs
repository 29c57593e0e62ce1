/*
 * Builds a totals row for a repeating question group. For each visible child question, it sums the
 * Numeric or Dollar answers across the group's child answers and stores the formatted result keyed
 * by that question. Other columns are blank, except the first child's column, which carries the
 * "Totals" label. The totals are recomputed on every SurveyState change. The handler is attached
 * in OnInitializedAsync and detached in Dispose.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using ZenvotraApi.Shared;

namespace TorbeLia.Components;

public class TotalRowComponentBase : DataTypeComponent, IDisposable
{
    public Dictionary<FlexQuestion, string> ChildQuestionValues { get; set; } = new Dictionary<FlexQuestion, string>();
    protected override async Task OnInitializedAsync()
    {
        LoadTotals();
        SurveyState.OnChange += SurveyState_OnChange;
        await base.OnInitializedAsync();
    }

    public void Dispose()
    {
        SurveyState.OnChange -= SurveyState_OnChange;
    }

    private void SurveyState_OnChange()
    {

        LoadTotals();

    }

    private void LoadTotals()
    {
        
        // Visible is reset and set back to true only when at least one visible child is Numeric or
        // Dollar. A group with no summable columns therefore hides the row.
        Visible = false;
        List<FlexAnswer>? checkList = SurveyState.GetChildAnswersByDataName(Question.DataName, SurveyState.FullAnswerList[FlexResponseGuid], 1);
        // A fresh dictionary on every refresh keeps entries from an earlier pass from piling up.
        // It also stops Add from throwing on a question that is already a key.
        ChildQuestionValues = new Dictionary<FlexQuestion, string>();
        var firstQuestion = true;
        foreach (FlexQuestion item in Question.ChildQuestions)
        {
            var isVisible = true;
            // Every rule must pass, since the results are combined with AND. A rule that refers to
            // an unset variable hides the column instead of failing the render; any other
            // exception propagates.
            if (item.VisibilityRuleContainer is not null && item.VisibilityRuleContainer.VisibilityRules.Count > 0)
            {
                foreach (var visibilityRule in item.VisibilityRuleContainer.VisibilityRules)
                {
                    try
                    {
                        Func<bool> checkRule = new ExpressionParser(SurveyState.VariableHolder).ParseBool(visibilityRule.AdvancedRuleText).Compile();
                        isVisible &= checkRule();
                    }
                    catch (MissingVariableException)
                    {
                        isVisible = false;
                    }
                }
            }
            else
            {
                isVisible = true;
            }

            if (isVisible)
            {
                if (item.DataType == FlexDataTypeEnum.Numeric)
                {
                    Visible = true;
                    decimal count = 0;
                    if (checkList is not null)
                    {
                        foreach (FlexAnswer? r in checkList.Where(r => r?.QuestionDataName == item.DataName).ToList())
                        {
                            // Unparseable answers count as zero. For example, answers "3", "x" and
                            // "4.5" total 7.5.
                            count += decimal.TryParse(r.Answer, out var value) ? value : 0;
                        }
                    }

                    ChildQuestionValues.Add(item, count.ToString());
                }
                else if (item.DataType == FlexDataTypeEnum.Dollar)
                {
                    Visible = true;
                    decimal count = 0;
                    if (checkList is not null)
                    {
                        foreach (FlexAnswer r in checkList.Where(r => r.QuestionDataName == item.DataName).ToList())
                        {
                            // The "$" is stripped before parsing, and null answers add nothing.
                            // For example, "$100" and "$250.40" total 350.40, which "c0" formats
                            // as "$350" under a US culture.
                            count += decimal.TryParse(r.Answer?.Replace("$", ""), out var value) ? value : 0;
                        }
                    }

                    ChildQuestionValues.Add(item, count.ToString("c0"));
                }
                else
                {
                    // firstQuestion tracks position in ChildQuestions, not among visible children.
                    // If the first child is hidden, no column gets the "Totals" label.
                    ChildQuestionValues.Add(item, firstQuestion ? "Totals" : "");
                }
            }

            // This runs for hidden children too, which is what ties the label to the first child's
            // position.
            firstQuestion = false;
        }
    }
}
