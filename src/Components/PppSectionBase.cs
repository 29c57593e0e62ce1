/*
 * Renders a PPP section from a risk management model passed in as a parameter. It lets the user
 * download a linked document by fetching its bytes through the injected DocManager and handing
 * them to the browser.
 */
using ApiTools;
using FluentValidation;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.Policy;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using System;
using System.IO;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Doc;
using ZenvotraApi.Shared;
using TorbeLia.Managers;

namespace TorbeLia.Components;

    public class PppSectionBase : ZenvotraComponentBase
    {
        [Parameter]
        public KatoCplRiskManagementModel? KatoRiskManagement { get; set; }
        [Inject]
        private DocManager? DocManager { get; set; }

    public async Task DownloadDoc(DocInfo docToDownload)
    {
        string fileName = docToDownload.DocName;
        try
        {
            // Any exception from the fetch or from the JavaScript call is caught below, so a
            // failed download shows an error message instead of propagating.
            FileContentModel fileContent = await DocManager.DownloadFile(docToDownload.Path);
            // The browser-side function named "downloadFile" must exist in the page's JavaScript,
            // and receives the bytes plus DocName.
            await JSRuntime.InvokeVoidAsync("downloadFile", fileContent.FileBytes, fileName);
        }
        catch (Exception ex)
        {
            ErrorComponent.ShowError("PPP Download error", "DCAT did not download successfully");
        }
    }

}
