/*
 * Backs a carrier summary table for one prospect. It receives carrier summaries with their
 * options, tracks which option the agent picks in a radio group, and lets the user download
 * documents. Picking an option rewrites the AgentSelected flag on every option across all
 * carriers. Downloads go through JS interop, either after fetching bytes by path or straight from
 * a document's stream data. Failures in the try blocks are reported through the shared error
 * component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components.Web;
using TorbeLia.Managers;

namespace TorbeLia.Components.Kato
{
    public class KatoSummaryTableBase : ZenvotraComponentBase
    {
        [Parameter]
        public Guid PolicyProspectGuid { get; set; }

        [Parameter]
        public KatoCarrierSummaryModelCollection CarrierSummaries { get; set; }

        [Parameter]
        public KatoCarrierSummaryScenarioEnum CarrierSummaryScenarioEnum { get; set; }

        [Inject]
        private DocManager DocManager { get; set; }

        public Guid SelectedOptionGuid { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        public void RadioChanged(ChangeEventArgs e)
        {
            // The radio value must be a guid string; any other value makes the Guid constructor
            // throw before any flag changes.
            SelectedOptionGuid = new Guid(e.Value.ToString());

            // Options whose guid matches are set true and all others false. For example, with two
            // carriers of two options each, picking the second carrier's first option leaves three
            // options false and one true.
            foreach (var carrierOption in CarrierSummaries.Select(c => c.Options))
            {
                foreach (var option in carrierOption)
                {
                    option.AgentSelected = option.CarrierSubmissionOptionGuid == SelectedOptionGuid;
                }
            }
        }

        public async Task DownloadFile(DocInfo docToDownload)
        {
            string docName = docToDownload.DocName;
            try
            {
                // Bytes are fetched by the document's path, then passed with the name to the
                // page's downloadFile script. An exception in either step shows an error naming
                // the document instead of propagating.
                var fileContent = await DocManager.DownloadFile(docToDownload.Path);
                await JSRuntime.InvokeVoidAsync("downloadFile", fileContent.FileBytes, docName);
            }
            catch (Exception ex)
            {
                ErrorComponent.ShowError("Download Error", $"{docName} failed to download");
            }
        }

        public async Task DownloadFileFromFileStorage(DocInfo docToDownload)
        {
            // The MIME type is taken from the name's extension. It is computed outside the try, so
            // a failure at this step is not caught here.
            string contentType = UtilityParsersStandard.Mime.GetTypeByExtension(Path.GetExtension(docToDownload.DocName));
            try
            {
                // The stream data is passed to the script as it is, with no server fetch
                // beforehand.
                await JSRuntime.InvokeVoidAsync("downloadFileFromFileStorage", docToDownload.StreamData, docToDownload.DocName, contentType);
            }
            catch (Exception ex)
            {
                ErrorComponent.ShowError("Download Error", $"{docToDownload.DocName} failed to download");
            }
        }



    }
}
