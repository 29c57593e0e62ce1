/*
 * Loads the DCAT analysis for the prospect passed in when the component initializes, and lets the
 * user download the analysis document. DataIsLoading is true while the analysis is fetched, so
 * markup can show a loading state. NavModel is copied from the loaded analysis, so it is set only
 * once that fetch has returned.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ZenvotraApi.Shared.Doc;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Managers;
using TorbeLia.Shared;

namespace TorbeLia.Components;

public class DCATAnalysisComponentBase : ZenvotraComponentBase
{
    [Parameter]
    public Guid PolicyProspectGuid { get; set; }

    [Inject]
    private KatoManager KatoManager { get; set; }

    [Inject]
    private DocManager DocManager { get; set; }

    public KatoNavBarModel NavModel { get; set; }

    public KatoDCATAnalysisModel KatoDCATAnalysis { get; set; }

    protected override async Task OnInitializedAsync()
    {
        DataIsLoading = true;
        KatoDCATAnalysis = await KatoManager.DCATAnalysis(PolicyProspectGuid);
        NavModel = KatoDCATAnalysis.NavModel;
        await base.OnInitializedAsync();
        DataIsLoading = false;
    }

    public async Task DownloadDcat()
    {
        string fileName = KatoDCATAnalysis.Dcat.DocName;
        try
        {
            var fileContent = await DocManager.DownloadFile(KatoDCATAnalysis.Dcat.Path);
            // The fetched bytes and the document name go to the page's downloadFile JavaScript
            // function. Any exception from the fetch or from the script call is shown through the
            // error component and not rethrown.
            await JSRuntime.InvokeVoidAsync("downloadFile", fileContent.FileBytes, fileName);
        }
        catch (Exception)
        {
            ErrorComponent.ShowError("DCAT Download error", "DCAT did not download succesfully");
        }
    }

    private byte[] ReadAllBytes(Stream stream)
    {
        using (var memoryStream = new MemoryStream())
        {
            stream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
    }
}
