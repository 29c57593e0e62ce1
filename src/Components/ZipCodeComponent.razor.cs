/*
 * Renders a text answer field for a FlexQuestion. It draws nothing while Visible is false. When
 * visible, it draws a width-sized wrapper with an optional label or HTML prompt, tooltip and video
 * icons, and a BSInput whose edits go to OnTextChanged. When IsTooltipVideo is true, it also
 * renders a VideoModal after the wrapper and keeps a reference to it in VideoModal. The camera
 * buttons call ShowVideoModal.
 */
#nullable disable

using FlexLibrary;

using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components
{
    public class ZipCodeComponent : StringComponentBase
    {
        #region Methods

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Everything below, including the video modal, depends on Visible, so a hidden
            // question leaves no markup at all.
            if (Visible)
            {
                __builder.OpenElement(0, "div");
                // Width is a caller-supplied class list with " mb-2" added for spacing. For
                // example, "col-md-6" gives class "col-md-6 mb-2". A null Width concatenates as
                // empty and gives " mb-2".
                __builder.AddAttribute(1, "class", Width + " mb-2");
                // Inside a data grid the label, tooltip and camera button are left out and only
                // the input is drawn.
                if (!IsInDataGrid)
                {
                    // A blank or whitespace-only QuestionHtml picks the plain label branch. Any
                    // other value is shown as markup instead.
                    if (string.IsNullOrWhiteSpace(QuestionHtml))
                    {
                        __builder.OpenElement(2, "label");
                        __builder.AddAttribute(3, "class", "form-label");
                        __builder.AddContent(4, QuestionText);
                        __builder.AddMarkupContent(5, " \r\n                    ");
                        // RequiredMark follows the question text inside the same label element.
                        __builder.AddContent(6, RequiredMark);
                        // The tooltip text is placed in the title attribute. The data-bs
                        // attributes let Bootstrap script turn it into a tooltip on top.
                        if (!string.IsNullOrWhiteSpace(Question.ToolTip))
                        {
                            __builder.OpenElement(7, "i");
                            __builder.AddAttribute(8, "class", "tooltip-icon fa fa-question-circle");
                            __builder.AddAttribute(9, "data-bs-toggle", "tooltip");
                            __builder.AddAttribute(10, "data-bs-placement", "top");
                            __builder.AddAttribute(11, "title", Question.ToolTip);
                            __builder.CloseElement();
                        }
                        if (IsTooltipVideo)
                        {
                            __builder.OpenComponent<global::BlazorStrap.V5.BSButton>(12);
                            __builder.AddComponentParameter(13, "Class", "btn p-0");
                            // The lambda drops the mouse event arguments and only calls
                            // ShowVideoModal.
                            __builder.AddComponentParameter(14, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ShowVideoModal())));
                            __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
                            {
                                __builder2.AddMarkupContent(16, "<i class=\"fa fa-video-camera\"></i>");
                            }
                            ));
                            __builder.CloseComponent();
                        }
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(17, "p");
                        // Casting to MarkupString inserts QuestionHtml as raw HTML without
                        // encoding, unlike QuestionText in the label branch.
                        __builder.AddContent(18, (MarkupString)(QuestionHtml));
                        if (!string.IsNullOrWhiteSpace(Question.ToolTip))
                        {
                            __builder.OpenElement(19, "i");
                            __builder.AddAttribute(20, "class", "tooltip-icon fa fa-question-circle");
                            __builder.AddAttribute(21, "data-bs-toggle", "tooltip");
                            __builder.AddAttribute(22, "data-bs-placement", "top");
                            __builder.AddAttribute(23, "title", Question.ToolTip);
                            __builder.CloseElement();
                        }
                        // This branch repeats the tooltip icon and camera button of the label
                        // branch, so changes to one usually belong in both.
                        if (IsTooltipVideo)
                        {
                            __builder.OpenComponent<global::BlazorStrap.V5.BSButton>(24);
                            __builder.AddComponentParameter(25, "Class", "btn p-0");
                            __builder.AddComponentParameter(26, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ShowVideoModal())));
                            __builder.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
                            {
                                __builder2.AddMarkupContent(28, "<i class=\"fa fa-video-camera\"></i>");
                            }
                            ));
                            __builder.CloseComponent();
                        }
                        __builder.CloseElement();
                    }
                }
                __builder.OpenComponent<global::BlazorStrap.V5.BSInput<string>>(29);
                // The input shows AnswerStringValue and reports each new string through
                // ValueChanged, so the value only changes if OnTextChanged stores it.
                __builder.AddComponentParameter(30, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(AnswerStringValue));
                __builder.AddComponentParameter(31, "InputType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorStrap.InputType>(global::BlazorStrap.InputType.Text));
                __builder.AddComponentParameter(32, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, OnTextChanged)));
                // InputAttributes supplies any extra HTML attributes for the rendered input
                // element.
                __builder.AddComponentParameter(33, "AdditionalAttributes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IReadOnlyDictionary<string, object>>(InputAttributes));
                __builder.CloseComponent();
                __builder.CloseElement();
                // The modal sits outside the wrapper div but still under the Visible check. It is
                // rendered whenever IsTooltipVideo is true, including inside a data grid where no
                // camera button is drawn.
                if (IsTooltipVideo)
                {
                    __builder.OpenComponent<global::TorbeLia.Components.VideoModal>(34);
                    __builder.AddComponentParameter(35, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FlexLibrary.FlexQuestion>(Question));
                    __builder.AddComponentParameter(35, "FlexResponseGuid", FlexResponseGuid);
                    // VideoModal holds the rendered VideoModal component once this render is
                    // applied, and stays null until then.
                    __builder.AddComponentReferenceCapture(36, (__value) => {
                        VideoModal = (global::TorbeLia.Components.VideoModal)__value;
                    }
                    );
                    __builder.CloseComponent();
                }
            }
        }
        #endregion Methods
    }
}
