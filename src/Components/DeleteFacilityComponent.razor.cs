/*
 * Renders a full-width row with two BlazorStrap buttons that confirm or abandon a facility
 * deletion. The neutral Cancel button calls the base class's Cancel handler, and the red Confirm
 * button calls its DeleteFacility handler. No state is kept here, so what happens after either
 * click is decided entirely by those handlers.
 */
using BlazorStrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TorbeLia.Components
{
    public class DeleteFacilityComponent : DeleteFacilityComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "col-12 mb-2");
            __builder.OpenComponent<BlazorStrap.V5.BSButton>(2);
            __builder.AddComponentParameter(3, "Color", BSColor.Default);
            // The EventCallback is created with this component as its receiver, so Blazor
            // re-renders this component once the Cancel handler finishes.
            __builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(6, "Cancel");
            }
            ));
            __builder.CloseComponent();
            // This whitespace separates the two inline buttons so they do not touch on screen.
            __builder.AddMarkupContent(7, "\r\n    ");
            __builder.OpenComponent<BlazorStrap.V5.BSButton>(8);
            __builder.AddComponentParameter(9, "Color", BSColor.Danger);
            __builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteFacility));
            __builder.AddAttribute(11, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(12, "Confirm");
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
