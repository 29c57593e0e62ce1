/*
 * Layout that shows the page body only to a signed-in user or on a login or token-login URL; any
 * other visitor gets RedirectToLogin instead. It cascades itself under the name "ErrorComponent",
 * so component bases that declare that named parameter receive it as IErrorComponent. Calling
 * ShowError adds a dismissable alert after the body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TorbeLia.Components;
using ZenvotraApi.Shared.Logging;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;

namespace TorbeLia.Shared;

public class MainLayout : CustomLayoutComponentBase, IErrorComponent
{
    private bool isErrorActive;
    private string? title;
    private string? message;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The URL test is a case-insensitive substring match, so "/Login?returnUrl=x" also passes.
        if (UserAuth?.CurrentUser?.Email != null
            || NavManager.Uri.Contains("/login", StringComparison.OrdinalIgnoreCase)
            || NavManager.Uri.Contains("/tokenlogin", StringComparison.OrdinalIgnoreCase))
        {
            builder.OpenComponent<CascadingValue<MainLayout>>(0);
            builder.AddAttribute(1, "Value", this);
            // This name must match the CascadingParameter name used in ZenvotraComponentBase and
            // PathfinderComponentBase.
            builder.AddAttribute(2, "Name", "ErrorComponent");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, Body)));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<RedirectToLogin>(5);
            builder.CloseComponent();
        }

        if (isErrorActive)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "alert alert-danger");
            builder.AddAttribute(8, "role", "alert");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "class", "close");
            builder.AddAttribute(12, "data-dismiss", "alert");
            builder.AddAttribute(13, "aria-label", "Close");
            // The close button calls HideError. Because the callback targets this component,
            // Blazor re-renders after the handler runs, and that re-render removes the alert.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HideError));
            builder.AddMarkupContent(15, "<span aria-hidden=\"true\">&times;</span>");
            builder.CloseElement();
            builder.OpenElement(17, "h3");
            builder.AddContent(18, title);
            builder.CloseElement();
            builder.OpenElement(20, "p");
            builder.AddContent(21, message);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public void ShowError(string? title, string? message)
    {
        isErrorActive = true;
        this.title = title;
        this.message = message;
        // Needed because ShowError is called by other components, not from an event on this one,
        // so no automatic re-render follows.
        this.StateHasChanged();
    }

    public void HideError()
    {
        isErrorActive = false;
    }
}
