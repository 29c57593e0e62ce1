/*
 * Renders a numeric question field. Unless it is hidden, it draws a Width-sized div holding an
 * optional label or HTML prompt with its help icons, then a BlazorStrap number input bound to
 * AnswerDecimalValue. It also adds a video modal when IsTooltipVideo is set. BuildRenderTree calls
 * BuildQuestionHelp while the prompt element is still open, so the tooltip icon and the video
 * button land inside it. Values and the VideoModal slot come from NumericComponentBase, and edits
 * return through OnNumericChanged.
 */
using BlazorStrap;
using BlazorStrap.V5;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TorbeLia.Components
{
    public class NumericComponent : NumericComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A hidden question renders nothing, including the modal.
            if (!Visible)
            {
                return;
            }

            builder.OpenElement(0, "div");
            // Width is put before the margin class, so "col-md-4" gives "col-md-4 mb-2".
            builder.AddAttribute(1, "class", Width + " mb-2");

            // Inside a data grid only the input is drawn, without the prompt or help icons.
            if (!IsInDataGrid)
            {
                if (string.IsNullOrWhiteSpace(QuestionHtml))
                {
                    builder.OpenElement(2, "label");
                    builder.AddAttribute(3, "class", "form-label");
                    builder.AddContent(4, QuestionText);
                    builder.AddMarkupContent(5, " ");
                    builder.AddContent(6, RequiredMark);
                }
                else
                {
                    builder.OpenElement(7, "p");
                    // MarkupString makes QuestionHtml render as raw HTML rather than escaped text.
                    builder.AddContent(8, (MarkupString)QuestionHtml);
                }

                BuildQuestionHelp(builder);
                // Closes the label or paragraph opened above, after the help icons have been
                // placed inside it.
                builder.CloseElement();
            }

            builder.OpenComponent<BSInput<decimal>>(40);
            builder.AddComponentParameter(41, "Value", AnswerDecimalValue);
            // The typed decimal goes to OnNumericChanged instead of being written straight into
            // AnswerDecimalValue.
            builder.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<decimal>(this, OnNumericChanged));
            builder.AddComponentParameter(43, "InputType", InputType.Number);
            // AutoSize is passed to BSInput as a component parameter alongside the number input
            // type.
            builder.AddComponentParameter(44, "AutoSize", true);
            builder.CloseComponent();

            builder.CloseElement();

            if (IsTooltipVideo)
            {
                builder.OpenComponent<VideoModal>(50);
                builder.AddComponentParameter(51, "Question", Question);
                builder.AddComponentParameter(51, "FlexResponseGuid", FlexResponseGuid);
                // Stores the modal instance in VideoModal, so the video button's ShowVideoModal
                // call has something to open.
                builder.AddComponentReferenceCapture(52, modal => VideoModal = (VideoModal)modal);
                builder.CloseComponent();
            }
        }

        private void BuildQuestionHelp(RenderTreeBuilder builder)
        {
            // Question must be non-null, because its ToolTip is read without a check.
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
                builder.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(29, "<i class=\"fa fa-video-camera\"></i>")));
                builder.CloseComponent();
            }
        }
    }
}
