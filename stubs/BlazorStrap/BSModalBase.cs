// Stand-in for BlazorStrap V5, written from the callers in src/: the modal base (state, parameters, Show/Hide/Toggle).
using Microsoft.AspNetCore.Components;

namespace BlazorStrap.Shared.Components.Modal
{
    public abstract class BSModalBase : ComponentBase, IDisposable
    {
        [Inject] internal IBlazorStrap Registry { get; set; } = default!;

        [Parameter] public string? DataId { get; set; }
        [Parameter] public bool HideOnValidSubmit { get; set; } // accepted, no effect
        [Parameter] public bool HasCloseButton { get; set; } = true;
        [Parameter] public EventCallback<BSModalBase> OnHide { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public RenderFragment? Header { get; set; }
        [Parameter] public RenderFragment<BSModalBase>? Content { get; set; }

        protected bool Shown { get; private set; }

        protected override void OnInitialized() => Registry.Register(this);

        /// <summary>
        /// This stub only sets Shown and re-renders, while BlazorStrap's own modal also shows a
        /// backdrop and runs its JavaScript transition.
        /// </summary>
        public async Task ShowAsync()
        {
            Shown = true;
            await InvokeAsync(StateHasChanged);
        }

        public async Task HideAsync()
        {
            if (!Shown) return;
            await OnHide.InvokeAsync(this);
            Shown = false;
            await InvokeAsync(StateHasChanged);
        }

        public Task ToggleAsync() => Shown ? HideAsync() : ShowAsync();

        public void Dispose() => Registry.Unregister(this);
    }
}
