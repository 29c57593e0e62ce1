/*
 * Emits no markup; BuildRenderTree is empty, so all behaviour comes from RedirectToLoginBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TorbeLia.Components
{
    public class RedirectToLogin : RedirectToLoginBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
