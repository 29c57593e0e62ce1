/*
 * Anonymous, layout-free page at /CookieRefusal that sets the browser title and shows a centred
 * message saying cookies were refused.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TorbeLia.Shared;

[Route("/CookieRefusal")]
[Layout(typeof(NoLayout))]
[AllowAnonymous]
public class CookieRefusal : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Cookie Refusal | Coverage Verifier")));
        builder.CloseComponent();
        // The style block goes into the page markup, so its body rule restyles the whole document
        // while this page is shown.
        builder.AddMarkupContent(4,
            "<style>" +
            " body { font: 20px Helvetica, sans-serif; }" +
            " article { display: block; text-align: center; margin: 3.5rem auto; }" +
            " h1 { font-size: 3.5rem; color: #333; }" +
            " </style>");
        builder.AddMarkupContent(5, "<article><h1>You have refused cookies.</h1></article>");
    }
}
