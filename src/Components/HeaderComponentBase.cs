/*
 * Keeps a question header in step with shared survey state. On init and on every SurveyState
 * change, it copies text, HTML and the tooltip-video flag from Question, then recomputes
 * visibility and width. Dispose removes the change handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using TorbeLia.Enums;
using TorbeLia.Helpers;
using TorbeLia.Services;

namespace TorbeLia.Components
{
    public partial class HeaderComponentBase : DataTypeComponent, IDisposable
    {
        [Parameter] public Guid FlexVersionGuid { get; set; }
        [Parameter] public int FlexDefinitionId { get; set; }

        public VideoModal VideoModal;

        public string QuestionHtml { get; set; } = null!;
        public DateTime DateValue { get; set; }
        public bool IsTooltipVideo { get; set; }
        protected override async Task OnInitializedAsync()
        {
            GetDefaults();
            // This subscription must be undone in Dispose, or SurveyState keeps a reference to the
            // component and keeps calling its handler after disposal.
            SurveyState.OnChange += SurveyState_OnChange;

            await base.OnInitializedAsync();
        }

        public async Task ShowVideoModal()
        {
            await VideoModal.ShowModal();
        }

        #region Init

        public void Dispose()
        {
            SurveyState.OnChange -= SurveyState_OnChange;
        }

        private void SurveyState_OnChange()
        {
            GetDefaults();
            // OnChange may be raised outside the component's rendering context, so the re-render
            // goes through InvokeAsync rather than calling StateHasChanged directly.
            InvokeAsync(() => { StateHasChanged(); });
        }

        private void GetDefaults()
        {
            QuestionText = Question.QuestionText;
            QuestionHtml = Question.QuestionHtml;
            IsTooltipVideo = Question.IsTooltipVideo;
            DetermineVisibility();
            DetermineWidth();
        }

        #endregion

    }
}
