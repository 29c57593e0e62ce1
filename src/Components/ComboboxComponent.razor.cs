/*
 * Renders a dropdown question only when Visible is true. Outside a data grid it first renders a
 * label: escaped QuestionText with RequiredMark, or QuestionHtml as raw markup, each optionally
 * followed by a tooltip icon and a video button. The option list comes from Factors, Cobs or
 * States, chosen by Question.ComboBoxTypeId. A selection is reported to MyListValueChangedHandler.
 * When IsTooltipVideo is set, a VideoModal is rendered after the wrapper and its instance is
 * stored in VideoModal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TorbeLia.Components
{
    public class ComboboxComponent : ComboboxComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When Visible is false nothing renders at all, including the video modal.
            if (Visible)
            {
                builder.OpenElement(0, "div");
                // Width is used as a CSS class, so "col-6" gives "col-6 mb-2". A null Width
                // concatenates as empty and gives " mb-2".
                builder.AddAttribute(1, "class", Width + " mb-2");

                // Inside a data grid the whole label block is skipped, and only the select (plus
                // any modal) renders.
                if (!IsInDataGrid)
                {
                    // A whitespace-only QuestionHtml counts as absent, so the plain-text label is
                    // used.
                    if (string.IsNullOrWhiteSpace(QuestionHtml))
                    {
                        builder.OpenElement(2, "label");
                        builder.AddAttribute(3, "class", "form-label");
                        // AddContent HTML-encodes QuestionText, unlike QuestionHtml in the other
                        // branch.
                        builder.AddContent(4, QuestionText);
                        builder.AddMarkupContent(5, " \r\n                    ");
                        builder.AddContent(6, RequiredMark);
                        // The tooltip icon appears only when ToolTip has non-blank text; its title
                        // attribute carries that text.
                        if (!string.IsNullOrWhiteSpace(Question.ToolTip))
                        {
                            builder.OpenElement(7, "i");
                            builder.AddAttribute(8, "class", "tooltip-icon fa fa-question-circle");
                            builder.AddAttribute(9, "data-bs-toggle", "tooltip");
                            builder.AddAttribute(10, "data-bs-placement", "top");
                            builder.AddAttribute(11, "title", Question.ToolTip);
                            builder.CloseElement();
                        }
                        if (IsTooltipVideo)
                        {
                            builder.OpenComponent<BlazorStrap.V5.BSButton>(12);
                            builder.AddComponentParameter(13, "Class", "btn p-0");
                            // The callback is created with this component as receiver, so Blazor
                            // re-renders the component after ShowVideoModal runs.
                            builder.AddComponentParameter(14, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ShowVideoModal())));
                            builder.AddAttribute(15, "ChildContent", (RenderFragment)((builder2) => {
                                builder2.AddMarkupContent(16, "<i class=\"fa fa-video-camera\"></i>");
                            }));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                    }
                    else
                    {
                        // The HTML variant is wrapped in a p element rather than a label element.
                        builder.OpenElement(17, "p");
                        // Casting to MarkupString inserts QuestionHtml as raw markup instead of
                        // escaped text, so it must be well-formed HTML.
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
                            builder.OpenComponent<BlazorStrap.V5.BSButton>(24);
                            builder.AddComponentParameter(25, "Class", "btn p-0");
                            builder.AddComponentParameter(26, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ShowVideoModal())));
                            builder.AddAttribute(27, "ChildContent", (RenderFragment)((builder2) => {
                                builder2.AddMarkupContent(28, "<i class=\"fa fa-video-camera\"></i>");
                            }));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                    }
                }

                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "input-group");
                builder.OpenComponent<BlazorStrap.V5.BSInput<string>>(31);
                builder.AddComponentParameter(32, "InputType", BlazorStrap.InputType.Select);
                // Value and ValueChanged form a manual two-way binding. The select shows
                // CurrentAnswer, and nothing here assigns CurrentAnswer; the new string goes only
                // to MyListValueChangedHandler.
                builder.AddComponentParameter(33, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(CurrentAnswer));
                builder.AddComponentParameter(34, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(EventCallback.Factory.Create<string>(this, MyListValueChangedHandler)));
                builder.AddAttribute(35, "ChildContent", (RenderFragment)((builder2) => {
                    // An option with an empty value comes first, so "Select.." maps to an empty
                    // string.
                    builder2.AddMarkupContent(36, "<option value>Select..</option>");
                    // If the type id matches none of the three branches, the list holds only the
                    // placeholder option.
                    if (Question.ComboBoxTypeId == (int)FlexLibrary.DropDownType.FactorGroup)
                    {
                        foreach (FlexLibrary.Models.FlexFactor factor in Factors)
                        {
                            builder2.OpenElement(37, "option");
                            // Value and text are both the display name, so the handler receives
                            // the name, not an id. Two factors with the same name cannot be told
                            // apart.
                            builder2.AddAttribute(38, "value", factor.FactorDisplayName);
                            builder2.AddContent(39, factor.FactorDisplayName);
                            builder2.CloseElement();
                        }
                    }
                    else if (Question.ComboBoxTypeId == (int)FlexLibrary.DropDownType.Cob)
                    {
                        foreach (FlexLibrary.Models.FlexCobFactor cob in Cobs)
                        {
                            builder2.OpenElement(40, "option");
                            builder2.AddAttribute(41, "value", cob.ClassOfBusinessName);
                            builder2.AddContent(42, cob.ClassOfBusinessName);
                            builder2.CloseElement();
                        }
                    }
                    else if (Question.ComboBoxTypeId == (int)FlexLibrary.DropDownType.FactorGroupState)
                    {
                        foreach (var state in States)
                        {
                            builder2.OpenElement(43, "option");
                            builder2.AddAttribute(44, "value", state.StateName);
                            builder2.AddContent(45, state.StateName);
                            builder2.CloseElement();
                        }
                    }
                }));
                builder.CloseComponent();
                builder.CloseElement();
                // This closes the input-group div and then the outer wrapper, so the modal below
                // renders as a sibling outside the wrapper.
                builder.CloseElement();
                if (IsTooltipVideo)
                {
                    builder.OpenComponent<VideoModal>(46);
                    builder.AddComponentParameter(47, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FlexLibrary.FlexQuestion>(Question));
                    builder.AddComponentParameter(47, "FlexResponseGuid", FlexResponseGuid);
                    // The captured instance is assigned to VideoModal only after a render
                    // completes, so VideoModal is null before the first render and whenever
                    // IsTooltipVideo is false on first render.
                    builder.AddComponentReferenceCapture(48, (__value) => {
#pragma warning disable BL0005
                        VideoModal = (VideoModal)__value;
#pragma warning restore BL0005
                    });
                    builder.CloseComponent();
                }
            }
        }
    }
}
