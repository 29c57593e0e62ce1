/*
 * Shows and hides a modal by switching the display style, CSS class and backdrop flag that the
 * markup binds to, then asks Blazor to re-render through InvokeAsync so either call also works
 * from outside the render context.
 */
using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components
{
    public class ModalComponentBase : DataTypeComponent
    {
        public void Open()
        {
            // Opening also copies ModalName into Answer.
            Answer = ModalName;
            ModalDisplay = "block;";
            ModalClass = "Show";
            ShowBackdrop = true;
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        public void Close()
        {
            ModalDisplay = "none";
            ModalClass = "";
            ShowBackdrop = false;
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        public Guid Guid = Guid.NewGuid();
        public string ModalDisplay = "none;";
        public string ModalClass = "";
        public string ModalFullscreen = "";
        public bool ShowBackdrop = false;

        [Parameter] public string ModalName { get; set; } = "";
    }
}
