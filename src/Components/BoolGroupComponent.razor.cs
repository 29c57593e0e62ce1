/*
 * Renders a yes/no/not-applicable question as three radio buttons bound to the string Answer.
 * Outside a data grid, the question label or raw HTML and its help icons fill a ten-column cell,
 * and the choices fill a two-column cell in the same row. Inside a grid, only the choices are
 * drawn. Every radio reports a pick through OnCheckValueChanged. A VideoModal follows the block
 * when the question has a tooltip video.
 */
using BlazorStrap.V5;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TorbeLia.Components;

public class BoolGroupComponent : BoolGroupComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Width + " mb-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row");
        // In a grid the question text and help are left out and the choices fill the row.
        if (IsInDataGrid)
        {
            AddChoices(builder);
        }
        else
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-10");
            if (string.IsNullOrWhiteSpace(QuestionHtml))
            {
                builder.OpenElement(6, "label");
                builder.AddAttribute(7, "class", "form-label");
                builder.AddContent(8, DisplayQuestionText);
                builder.AddMarkupContent(9, " ");
                builder.AddContent(10, RequiredMark);
            }
            else
            {
                builder.OpenElement(11, "p");
                builder.AddContent(12, (MarkupString)QuestionHtml);
            }
            AddHelp(builder);
            // Closes the label or paragraph, then the col-10 cell.
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-2");
            AddChoices(builder);
            builder.CloseElement();
        }
        // Closes the row and then the width div; both paths open exactly these two here.
        builder.CloseElement();
        builder.CloseElement();

        if (IsTooltipVideo)
        {
            // Rendered outside the width div; the reference capture fills VideoModal only when
            // IsTooltipVideo is true.
            builder.OpenComponent<VideoModal>(40);
            builder.AddComponentParameter(41, "Question", Question);
            builder.AddComponentParameter(41, "FlexResponseGuid", FlexResponseGuid);
            builder.AddComponentReferenceCapture(42, value => VideoModal = (VideoModal)value);
            builder.CloseComponent();
        }
    }

    private void AddHelp(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrWhiteSpace(Question.ToolTip))
        {
            builder.OpenElement(20, "i");
            builder.AddAttribute(21, "class", "tooltip-icon fa fa-question-circle");
            builder.AddAttribute(22, "data-bs-toggle", "tooltip");
            builder.AddAttribute(23, "data-bs-placement", "top");
            builder.AddAttribute(24, "title", Question.ToolTip);
            builder.CloseElement();
        }
        if (IsTooltipVideo)
        {
            builder.OpenComponent<BSButton>(25);
            builder.AddComponentParameter(26, "Class", "btn p-0");
            builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowVideoModal()));
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i class=\"fa fa-video-camera\"></i>")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Each AddChoice call uses ten consecutive sequence numbers from its base, so the choices
    /// occupy 70–79, 80–89 and 90–99 and never overlap each other or the 60–63 frames here.
    /// </summary>
    private void AddChoices(RenderTreeBuilder builder)
    {
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "row");
        AddChoice(builder, 70, "True", "Yes");
        builder.AddMarkupContent(62, " ");
        AddChoice(builder, 80, "False", "No");
        builder.AddMarkupContent(63, " ");
        AddChoice(builder, 90, "NA", "N/A");
        builder.CloseElement();
    }

    /// <summary>
    /// value is what the radio stands for and text is its visible label; the first call, for
    /// example, gives a radio with CheckedValue "True" labelled "Yes".
    /// </summary>
    private void AddChoice(RenderTreeBuilder builder, int sequence, string value, string text)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "Class", BS.Form_Check + " col");
        builder.OpenComponent<BSInputRadio<string>>(sequence + 2);
        builder.AddComponentParameter(sequence + 3, "CheckedValue", value);
        // Every radio gets the same current Answer beside its own CheckedValue, which is how each
        // one decides whether it is the selected one.
        builder.AddComponentParameter(sequence + 4, "Value", Answer);
        // All three radios share this one handler, so the string it receives identifies the
        // choice.
        builder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, OnCheckValueChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(sequence + 6, " ");
        builder.OpenComponent<BSLabel>(sequence + 7);
        builder.AddComponentParameter(sequence + 8, "IsCheckLabel", true);
        // text is captured by the lambda, so each choice's label shows its own text.
        builder.AddAttribute(sequence + 9, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
