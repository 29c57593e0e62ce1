/*
 * Shows a line inviting the user to contact the agent by name, then a phone number and an email
 * link, each taken from PathfinderAgent through a helper that falls back to a secondary field when
 * the preferred one is blank. GetHrefLink reuses GetEmail, so the link target always matches the
 * displayed address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Text.Json;
using ZenvotraApi.Shared;
using UtilityParsersStandard;

namespace TorbeLia.Components
{
    public class AgentContact: ComponentBase
    {

        [Parameter]
        public Agent? PathfinderAgent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h4");
            builder.AddAttribute(1, "class", "float-start");
            builder.AddContent(2, GetMessage());
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row");

            builder.OpenElement(6, "p");
            builder.AddAttribute(7, "class", "col-auto");
            builder.AddContent(8, GetPhoneNumber());
            builder.CloseElement();

            builder.OpenElement(10, "a");
            builder.AddAttribute(11, "class", "col-auto");
            builder.AddAttribute(12, "href", GetHrefLink());
            builder.AddAttribute(13, "target", "_blank");
            builder.AddContent(14, GetEmail());
            builder.CloseElement();

            builder.CloseElement();
        }
        
        public string GetMessage()
        {
            // When the agent is null or its name is blank, the heading element is still rendered
            // but stays empty.
            if (PathfinderAgent is null || string.IsNullOrWhiteSpace(PathfinderAgent.AgentName))
            {
                return "";
            }
            else
            {
                return "Please reach out to " + PathfinderAgent.AgentName + " if you have any questions";
            }
        }

        public string? GetPhoneNumber()
        {
            // DirectPhone is preferred. When it is null or whitespace the method falls back to
            // Phone, and then to "" when the agent or Phone is null.
            if(PathfinderAgent?.DirectPhone is null ||  string.IsNullOrWhiteSpace(PathfinderAgent.DirectPhone))
            {
                return PathfinderAgent?.Phone ?? "";
            }
            else
            {
                return PathfinderAgent.DirectPhone;
            }
        }

        public string? GetEmail()
        {
            // This follows the same pattern as the phone: AgentEmail first, then AliasEmail, then
            // "".
            if(PathfinderAgent?.AgentEmail is null || string.IsNullOrWhiteSpace(PathfinderAgent.AgentEmail))
            {
                return PathfinderAgent?.AliasEmail ?? "";
            }
            else
            {
                return PathfinderAgent.AgentEmail;
            }
        }

        public string? GetHrefLink()
        {
            string? email = GetEmail();

            // When neither email field has a value, the link gets an empty href rather than a bare
            // "mailto:".
            if (string.IsNullOrWhiteSpace(email))
            {
                return "";
            }
            else
            {
                return "mailto:" + email;
            }
        }
    }

    
}
