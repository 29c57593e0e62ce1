/*
 * Base class for a Blazor component that takes an agent as a parameter and shows a modal when
 * asked.
 */
using BlazorStrap.V5;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared;

namespace TorbeLia.Components
{
    public class AgentBestFriendBase : ComponentBase
    {
        [Parameter]
        public Agent? PathfinderAgent { get; set; }

        public BSModal TalkToSomeoneModal { get; set; }

        public async Task ShowTalkToSomeoneModal()
        {
            // Throws if the modal reference was never set before this call.
            await TalkToSomeoneModal.ShowAsync();
        }
    }
}
