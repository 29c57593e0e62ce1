/*
 * Displays a video question. On initialization and on each SurveyState change, it copies the
 * player id and tooltip flag from Question, plus the title and URL for non-tooltip videos, then
 * recomputes visibility and width. Re-rendering after a change goes through InvokeAsync, because
 * the event may fire outside the component's dispatcher.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.Text.Json;
using System.Threading.Tasks;

namespace TorbeLia.Components
{
    public class VideoComponentBase : DataTypeComponent, IDisposable
    {
        [Parameter]
        public string VideoURL { get; set; }

        [Parameter]
        public string VideoTitle { get; set; }

        public bool IsTooltipVideo { get; set; }

        public string PlayerId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            GetDefaults();
            SurveyState.OnChange += SurveyState_OnChange;
            await base.OnInitializedAsync();
        }

        private void GetDefaults()
        {
            // Without a Question, nothing is copied, and visibility and width are not computed.
            if (Question is not null)
            {
                PlayerId = Question.DataName;
                IsTooltipVideo = Question.IsTooltipVideo;

                // For tooltip videos, the title and URL keep whatever values were passed in as
                // parameters.
                if(!IsTooltipVideo)
                {
                    VideoTitle = Question.VideoTitle;
                    VideoURL = Question.VideoURL;
                }
                DetermineVisibility();
                DetermineWidth();
            }
        }

        public void Dispose()
        {
            SurveyState.OnChange -= SurveyState_OnChange;
        }

        private void SurveyState_OnChange()
        {
            GetDefaults();

            // InvokeAsync marshals StateHasChanged onto the renderer's dispatcher. The returned
            // task is not awaited, so the handler returns before the re-render runs.
            InvokeAsync(() =>
            {
                StateHasChanged();
            });

        }
    }
}
