/*
 * Renders the first tank coverage considerations section from a model parameter. It downloads
 * linked documents by fetching their bytes through DocManager and passing them to the browser's
 * downloadFile function.
 */
using ApiTools;
using FluentValidation;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Doc;
using ZenvotraApi.Shared;
using TorbeLia.Managers;

namespace TorbeLia.Components;

    public class TankCoverageConsiderationsSectionOneBase : ZenvotraComponentBase
    {       
        [Parameter]
        public KatoTankCoverageConsiderationsModel? Model { get; set; }
        [Inject]
        private DocManager? DocManager { get; set; }
        
        public async Task DownloadDocument(DocInfo doc)
        {
            string fileName = doc.DocName;
            try
            {

                // A failure in either step is caught and reported through ErrorComponent with a
                // generic message; the exception details are not shown.
                FileContentModel fileContent = await DocManager.DownloadFile(doc.Path);
                await JSRuntime.InvokeVoidAsync("downloadFile", fileContent.FileBytes, fileName);
            }
            catch (Exception ex)
            {
                ErrorComponent.ShowError("Download error", $"Document did not download succesfully");
            }
        }

    }
