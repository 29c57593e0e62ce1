/*
 * Renders one Pathfinder module once loading has finished, wrapping it in a div whose class comes
 * from the layout of the module's first child entry. The numeric PathfinderModuleTypeId chooses
 * the content: raw HTML, a flex page component, one of two agent components, a market summary, a
 * list of videos or a panel of experts. The loading flag, the module and the values handed to
 * child components are all members inherited from ModuleComponentBase.
 */
using FlexLibrary.Models;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Linq;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Pathfinder;

namespace TorbeLia.Components;

public class ModuleComponent : ModuleComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // While Loading is true, nothing is emitted at all, not even the wrapper div.
        if (!Loading)
        {
            __builder.OpenElement(0, "div");
            // Module.Modules must hold at least one entry here, since First() throws on an empty
            // sequence.
            __builder.AddAttribute(1, "class", GetLayoutClass(Module.Modules.First().TreeLayout));

            // Type ids not matched below, such as 3, leave the wrapper div empty.
            if (Module.PathfinderModuleTypeId == 0)
            {
                // Casting to MarkupString inserts the stored HTML unencoded, as live markup rather
                // than text.
                __builder.AddContent(2, (Microsoft.AspNetCore.Components.MarkupString)Module.Modules.First().ModuleHtml);
            }
            else if (Module.PathfinderModuleTypeId == 1)
            {
                __builder.OpenComponent<FlexComponent>(3);
                __builder.AddComponentParameter(4, "FilteredPageList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<NewFlexPage>>(PageList));
                __builder.AddComponentParameter(5, "ActiveRowNumber", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(RowNumber));
                // PageList must also be non-empty, because the first page's number becomes the
                // active page passed to the flex component.
                __builder.AddComponentParameter(6, "ActivePageNumber", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PageList.First().PageNumber));
                __builder.AddComponentParameter(7, "UseNextAndPreviousButtons", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(UseNextAndPreviousButtons));
                __builder.AddComponentParameter(8, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                __builder.AddComponentParameter(9, "CobGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(CobGuid));
                __builder.CloseComponent();
            }
            else if (Module.PathfinderModuleTypeId == 2)
            {
                __builder.OpenComponent<AgentBestFriend>(10);
                __builder.AddComponentParameter(11, "PathfinderAgent", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Agent>(PathFinderAgent));
                __builder.CloseComponent();
            }
            else if (Module.PathfinderModuleTypeId == 4)
            {
                __builder.OpenComponent<AgentContact>(12);
                __builder.AddComponentParameter(13, "PathfinderAgent", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Agent>(PathFinderAgent));
                __builder.CloseComponent();
            }
            else if (Module.PathfinderModuleTypeId == 5)
            {
                __builder.OpenComponent<NewMarketSummaryComponent>(14);
                __builder.AddComponentParameter(15, "FlexResponseGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(FlexResponseGuid));
                __builder.CloseComponent();
            }
            else if (Module.PathfinderModuleTypeId == 6)
            {
                // Videos are sorted by SortOrder, and each one yields a block holding a 21:9
                // player box followed by an overlay with its title. Every iteration reuses
                // sequence numbers 16 to 31, which Blazor accepts because those numbers mark a
                // source position, not item identity.
                foreach (var video in Module.Modules.First().Videos.OrderBy(v => v.SortOrder))
                {
                    __builder.OpenElement(16, "div");
                    __builder.AddAttribute(17, "class", "mb-2");
                    __builder.OpenElement(18, "div");
                    __builder.AddAttribute(19, "class", "ratio ratio-21x9 bg-dark");
                    __builder.OpenElement(20, "video");
                    __builder.AddAttribute(21, "class", "video");
                    // Adding the attribute by name alone sets the boolean controls attribute, so
                    // the browser shows its playback controls.
                    __builder.AddAttribute(22, "controls");
                    __builder.OpenElement(23, "source");
                    __builder.AddAttribute(24, "src", video.VideoUrl);
                    __builder.AddAttribute(25, "type", "video/mp4");
                    __builder.CloseElement(); //source
                    __builder.CloseElement(); //video
                    __builder.CloseElement(); //div .ratio ratio-21x9
                    __builder.AddMarkupContent(26, "\r\n                    ");
                    __builder.OpenElement(27, "div");
                    __builder.AddAttribute(28, "class", "overlay");
                    __builder.OpenElement(29, "div");
                    __builder.AddAttribute(30, "class", "title");
                    // AddContent writes the title as encoded text, unlike the raw HTML branch for
                    // type 0.
                    __builder.AddContent(31, video.VideoTitle);
                    __builder.CloseElement(); //div .title
                    __builder.CloseElement(); //div .overlay
                    __builder.CloseElement(); //div .mb-2
                }
            }
            else if (Module.PathfinderModuleTypeId == 7)
            {
                __builder.OpenComponent<CobExperts>(32);
                __builder.AddComponentParameter(33, "CobName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(CobName));
                __builder.AddComponentParameter(34, "CobGuid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Guid>(CobGuid));
                __builder.CloseComponent();
            }
            // Closes the wrapper div opened before the type checks, and this close runs for every
            // branch, including one that added nothing.
            __builder.CloseElement();
        }
    }
}
