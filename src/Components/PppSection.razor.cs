/*
 * Shows a "Customized Pollution Prevention Practices" section with a single link named after
 * KatoRiskManagement.PppDoc. Clicking the link passes that document to DownloadDoc. The section is
 * skipped when no document is present.
 */
using BlazorStrap.V5;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using ZenvotraApi.NonDbLogging;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.Policy;
using ZenvotraApi.Shared.Vetting;
using TorbeLia.Components.Kato;

namespace TorbeLia.Components
{
    public class PppSection : PppSectionBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A document whose SourceGuid is Guid.Empty counts as absent, just like a null one,
            // and nothing is rendered.
            if (KatoRiskManagement.PppDoc == null || KatoRiskManagement.PppDoc.SourceGuid == Guid.Empty)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "kato-content-section");
            builder.AddMarkupContent(2, "<h4 class=\"kato-sub-header\">Customized Pollution Prevention Practices</h4>\r\n        ");
            builder.OpenElement(3, "ul");
            builder.AddAttribute(4, "class", "kato-list-green");
            builder.OpenElement(5, "li");
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "class", "ms-4");
            // The anchor has no href, so the handler does the work. The lambda reads PppDoc when
            // the click happens, not when the link was rendered.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await DownloadDoc(KatoRiskManagement.PppDoc)));
            builder.AddContent(9, KatoRiskManagement.PppDoc.DocName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
