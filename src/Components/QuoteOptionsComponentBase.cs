/*
 * Loads quote options and nearest-neighbor premiums for a policy prospect, then builds GraphData
 * from them. GraphData holds the entry tagged "Your price" plus up to two other premiums around
 * it, sorted ascending. It also downloads documents through DocManager and the browser's
 * downloadFile function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.Policy;
using TorbeLia.Shared;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Doc;
using TorbeLia.Managers;

namespace TorbeLia.Components
{
    public class QuoteOptionsComponentBase : ZenvotraComponentBase
    {        
        [Parameter]
        public Guid PolicyProspectGuid { get; set; }
        [Inject]
        private KatoManager? KatoManager { get; set; }
        [Inject]
        private NearestNeighborManager? NearestNeighborManager { get; set; }
        [Inject]
        private DocManager? DocManager { get; set; }
        public KatoNavBarModel NavModel { get; set; }
        public KatoQuoteOptionsModel KatoQuoteOptions { get; set; }
        public DataItem[] GraphData { get; set; }

        protected override async Task OnInitializedAsync()
        {
            KatoQuoteOptions = await KatoManager.QuoteOptions(PolicyProspectGuid);
            NavModel = KatoQuoteOptions.NavModel;

            var neighbors = await NearestNeighborManager.GetNeighbors(PolicyProspectGuid);

            var nodes = new List<DataItem>();
            // ordered is a deferred query, so each query below re-enumerates it.
            var ordered = neighbors.OrderBy(d => d.Premium);
            // If no neighbor carries this tag, nodes stays empty and GraphData is empty. More than
            // one such entry makes SingleOrDefault throw.
            var current = ordered.Where(r => r.Tag ==  "Your price").SingleOrDefault();
            if (current != null)
            {
                // prior is the closest cheaper entry and next is the first entry after current.
                // For example, premiums 100, 200, Your 300, 400 give 200 and 400.
                var priorNeighbor = ordered.TakeWhile(x => x != current).Where(r => r.Tag != "Your price").LastOrDefault();
                var nextNeighbor = ordered.SkipWhile(x => x != current).Where(r => r.Tag != "Your price").FirstOrDefault();

                if(priorNeighbor == null)
                {
                    // With nothing before current, the second entry after it is added. For
                    // example, Your 100, 200, 300 adds 300, and nextNeighbor adds 200.
                    AddNeighbors(ordered.SkipWhile(x => x != current).Skip(2).Take(1), nodes);
                }
                if (nextNeighbor == null)
                {
                    // With nothing after current, the closest predecessor is skipped and the one
                    // before it is added. For example, 100, 200, Your 300 adds 100, and
                    // priorNeighbor adds 200.
                    AddNeighbors(ordered.TakeWhile(x => x != current).Reverse().Skip(1).Take(1), nodes);
                }

                if(priorNeighbor !=null)
                {   
                    AddNeighborToNodes(priorNeighbor, nodes);
                }
                if(nextNeighbor != null)
                {
                    AddNeighborToNodes(nextNeighbor, nodes);
                }
                // The user's own point is labeled by its tag rather than by a currency string.
                nodes.Add(new DataItem() { Amount = (double)current.Premium, Name = current.Tag });
            }


            // Sorting by Amount puts the points in price order regardless of the order they were
            // added.
            GraphData = nodes.OrderBy(d => d.Amount).ToArray();

            await base.OnInitializedAsync();
        }

        private void AddNeighbors(IEnumerable<NearestNeighbor> neighbors, List<DataItem> nodes)
        {
            foreach (var neighbor in neighbors)
            {
                AddNeighborToNodes(neighbor, nodes);
            }
        }

        private void AddNeighborToNodes(NearestNeighbor neighbor, List<DataItem> nodes)
        {
            if (neighbor.Tag != "Your price")
            {
                // "c0" is currency with no decimals in the current culture, for example 1234.4
                // giving "$1,234" under en-US.
                nodes.Add(new DataItem() { Name = neighbor.Premium.ToString("c0"), Amount = (double)neighbor.Premium });
            }
        }

        public async Task DownloadDocument(DocInfo doc)
        {
            string fileName = doc.DocName;
            try
            {

                FileContentModel fileContent = await DocManager.DownloadFile(doc.Path);
                await JSRuntime.InvokeVoidAsync("downloadFile", fileContent.FileBytes, fileName);
            }
            catch (Exception ex)
            {
                ErrorComponent.ShowError("Download error", $"Document did not download succesfully");
            }
        }
    }
}
