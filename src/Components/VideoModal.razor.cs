/*
 * Shows a video inside a large BlazorStrap modal. The header carries VideoTitle, the body hosts a
 * VideoComponent, and the footer has a Close button. VideoTitle, VideoURL, FlexResponseGuid and
 * Question come from VideoModalBase and are passed straight through to VideoComponent. After
 * rendering, the BSModal instance is stored in the base's VideoModal property, and hiding the
 * modal is reported to the base's HandleOnHide.
 */
#nullable disable

using Microsoft.AspNetCore.Components;

using BlazorStrap;

using FlexLibrary;

namespace TorbeLia.Components
{
    public class VideoModal : VideoModalBase
    {
        #region Methods

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The string "videoModal" given as DataId is the same string the footer button uses as
            // its Target, so the two must be changed together or the Close button will no longer
            // reach this modal.
            __builder.OpenComponent<global::BlazorStrap.V5.BSModal>(0);
            __builder.AddComponentParameter(1, "DataId", "videoModal");
            // HasCloseButton is false, so the header has no built-in close control and the footer
            // button is the visible way to close the modal.
            __builder.AddComponentParameter(2, "HideOnValidSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(3, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorStrap.V5.Size>(BlazorStrap.V5.Size.Large));
            __builder.AddComponentParameter(4, "HasCloseButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            // Passing this as the receiver makes the callback run against this component, so
            // Blazor re-renders it after HandleOnHide finishes.
            __builder.AddComponentParameter(5, "OnHide", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::BlazorStrap.Shared.Components.Modal.BSModalBase>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::BlazorStrap.Shared.Components.Modal.BSModalBase>(this, HandleOnHide)));
            __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<global::BlazorStrap.V5.BSModalHeader>(7);
                __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(9, "h5");
                    __builder3.AddAttribute(10, "class", "modal-title");
                    // VideoTitle is written as encoded text here and also passed down to
                    // VideoComponent below, so the same value appears in two places.
                    __builder3.AddContent(11, VideoTitle);
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\r\n    ");
                __builder2.OpenComponent<global::BlazorStrap.V5.BSModalContent>(13);
                __builder2.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    // VideoComponent gets all four inputs on every render of this modal, so a
                    // change to any base property reaches the player on the next render.
                    __builder3.OpenComponent<global::TorbeLia.Components.VideoComponent>(15);
                    __builder3.AddComponentParameter(16, "VideoTitle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(VideoTitle));
                    __builder3.AddComponentParameter(17, "VideoURL", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(VideoURL));
                    __builder3.AddComponentParameter(18, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Guid>(FlexResponseGuid));
                    __builder3.AddComponentParameter(19, "Question", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FlexLibrary.FlexQuestion>(Question));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\r\n    ");
                __builder2.OpenComponent<global::BlazorStrap.V5.BSModalFooter>(21);
                __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<global::BlazorStrap.V5.BSButton>(23);
                    __builder3.AddComponentParameter(24, "Class", "btn btn-secondary");
                    // Target names the DataId of the enclosing modal, which is how this button
                    // acts on it.
                    __builder3.AddComponentParameter(25, "Target", "videoModal");
                    __builder3.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.AddContent(27, "Close");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // VideoModal stays unset until this component has rendered at least once, so base code
            // that reads it earlier finds null.
            __builder.AddComponentReferenceCapture(28, (__value) => {
                VideoModal = (global::BlazorStrap.V5.BSModal)__value;
            }
            );
            __builder.CloseComponent();
        }

        #endregion Methods
    }
}
