/*
 * Renders, when visible, a div with one primary block button per question in Buttons, labelled by
 * its question text.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TorbeLia.Components;

public class ButtonBarComponent : ButtonBarComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Hidden bars emit nothing, not even the wrapper div.
        if (!Visible)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Width + " mb-2");
        foreach (FlexQuestion button in Buttons)
        {
            // Sequence numbers repeat on each pass because Blazor ties them to source position.
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "btn btn-primary btn-block");
            builder.AddContent(4, button.QuestionText);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
