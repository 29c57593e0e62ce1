/*
 * Cascades itself to its child content, so descendants can receive this instance and call the
 * inherited ProcessError to log exceptions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TorbeLia.Shared;

public class Error : ErrorBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Error>>(0);
        builder.AddAttribute(1, "Value", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, ChildContent)));
        builder.CloseComponent();
    }
}
