/*
 * Renders one percentage question as a decimal number input inside a div whose class combines
 * Width with "mb-2". Nothing is rendered when the question is hidden. Outside a data grid, a
 * heading sits above the input: a plain-text label or an HTML paragraph, with optional tooltip and
 * video icons. The entered value shows AnswerDecimalValue and is sent back through
 * OnNumericChanged. When IsTooltipVideo is set, the video button calls ShowVideoModal, and a
 * VideoModal is rendered after the wrapper; its instance is captured into the VideoModal property.
 */
using BlazorStrap;
using BlazorStrap.V5;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using UtilityParsersStandard;

namespace TorbeLia.Components
{
    public class PercentageComponent : PercentageComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element is opened leaves no wrapper div at all, so a hidden
            // question takes up no layout space.
            if (!Visible)
            {
                return;
            }

            builder.OpenElement(0, "div");
            // With Width "col-6" the class becomes "col-6 mb-2"; a null Width concatenates as
            // empty and yields " mb-2".
            builder.AddAttribute(1, "class", Width + " mb-2");
            // Inside a data grid only the input is emitted, with no label, tooltip or video
            // button.
            if (!IsInDataGrid)
            {
                // The plain-text label is used only when QuestionHtml is null, empty or
                // whitespace; any other QuestionHtml replaces QuestionText entirely.
                if (string.IsNullOrWhiteSpace(QuestionHtml))
                {
                    builder.OpenElement(2, "label");
                    builder.AddAttribute(3, "class", "form-label");
                    builder.AddContent(4, QuestionText);
                    builder.AddMarkupContent(5, "\r\n                    ");
                    builder.AddContent(6, RequiredMark);
                    // Question is dereferenced here, so Question must be non-null whenever the
                    // heading is rendered.
                    if (!string.IsNullOrWhiteSpace(Question.ToolTip))
                    {
                        builder.OpenElement(7, "i");
                        builder.AddAttribute(8, "class", "tooltip-icon fa fa-question-circle");
                        // Bootstrap's tooltip script reads these data attributes, and the title
                        // holds the text shown on hover.
                        builder.AddAttribute(9, "data-bs-toggle", "tooltip");
                        builder.AddAttribute(10, "data-bs-placement", "top");
                        builder.AddAttribute(11, "title", Question.ToolTip);
                        builder.CloseElement();
                    }
                    if (IsTooltipVideo)
                    {
                        builder.OpenComponent<BSButton>(12);
                        builder.AddAttribute(13, "Class", "btn p-0");
                        // The mouse event arguments are ignored, and creating the callback with
                        // this as receiver makes the component re-render after ShowVideoModal
                        // runs.
                        builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowVideoModal()));
                        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
                        {
                            content.AddMarkupContent(16, "<i class=\"fa fa-video-camera\"></i>");
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                else
                {
                    // The HTML branch repeats the tooltip and video markup under its own sequence
                    // numbers, so Blazor's diff never confuses the two branches when QuestionHtml
                    // changes.
                    builder.OpenElement(17, "p");
                    // The cast to MarkupString inserts QuestionHtml as raw markup instead of
                    // HTML-encoded text.
                    builder.AddContent(18, (MarkupString)QuestionHtml);
                    if (!string.IsNullOrWhiteSpace(Question.ToolTip))
                    {
                        builder.OpenElement(19, "i");
                        builder.AddAttribute(20, "class", "tooltip-icon fa fa-question-circle");
                        builder.AddAttribute(21, "data-bs-toggle", "tooltip");
                        builder.AddAttribute(22, "data-bs-placement", "top");
                        builder.AddAttribute(23, "title", Question.ToolTip);
                        builder.CloseElement();
                    }
                    if (IsTooltipVideo)
                    {
                        builder.OpenComponent<BSButton>(24);
                        builder.AddAttribute(25, "Class", "btn p-0");
                        builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowVideoModal()));
                        builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
                        {
                            content.AddMarkupContent(28, "<i class=\"fa fa-video-camera\"></i>");
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
            }

            // Value is one-way: the field shows a new number only after OnNumericChanged updates
            // what AnswerDecimalValue returns.
            builder.OpenComponent<BSInput<decimal>>(29);
            builder.AddAttribute(30, "Value", AnswerDecimalValue);
            builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<decimal>(this, OnNumericChanged));
            builder.AddAttribute(32, "InputType", InputType.Number);
            builder.AddAttribute(33, "AutoSize", true);
            builder.CloseComponent();
            builder.CloseElement();

            // The modal is a sibling of the wrapper div, not inside it, and it only exists while
            // IsTooltipVideo is true.
            if (IsTooltipVideo)
            {
                builder.OpenComponent<VideoModal>(34);
                builder.AddAttribute(35, "Question", Question);
                builder.AddComponentParameter(35, "FlexResponseGuid", FlexResponseGuid);
                // The captured instance is assigned only once the modal has rendered, so
                // VideoModal is not set by this code before then.
                builder.AddComponentReferenceCapture(36, modal => VideoModal = (VideoModal)modal);
                builder.CloseComponent();
            }
        }
    }
}
