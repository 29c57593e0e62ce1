/*
 * Wraps a video in a BlazorStrap modal. On initialization it copies the player id, title and URL
 * from Question. ShowModal opens VideoModal, and HandleOnHide pauses the player through the
 * "pauseVideo" script function so playback stops once the modal is hidden.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace TorbeLia.Components
{
    public class VideoModalBase : DataTypeComponent
    {
        public string VideoTitle { get; set; }

        public string VideoURL { get; set; }

        public string PlayerId { get; set; }

        public BlazorStrap.V5.BSModal VideoModal { get; set; }

        protected override async Task OnInitializedAsync()
        {
            GetDefaults();

            await base.OnInitializedAsync();
        }

        public async Task ShowModal()
        {
            // VideoModal must be assigned before this is called; a null reference throws.
            await this.VideoModal.ShowAsync();
        }

        public async Task HandleOnHide()
        {
            await StopVideo();
        }

        private void GetDefaults()
        {
            // Question must be set before initialization. It is read without a null check, so a
            // null Question throws here.
            PlayerId = Question.DataName;
            VideoTitle = Question.VideoTitle;
            VideoURL = Question.VideoURL;
        }

        private async Task StopVideo()
        {
            // The player id passed to the script is the question's data name, the same value
            // copied in GetDefaults.
            await JSRuntime.InvokeVoidAsync("pauseVideo", PlayerId);
        }

    }
}
