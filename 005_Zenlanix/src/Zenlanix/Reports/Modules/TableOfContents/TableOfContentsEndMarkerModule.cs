using System;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules.TableOfContents
{
    /// <summary>
    /// This module determines how many pages the document ultimately took up, checks how many headers were added to the DS,
    /// and adds that many more headers to the DS as what the ToC's pages will show and how many need filling in.
    /// </summary>
    [CreateAssetMenu(
        fileName = "TableOfContentsEndMarkerModule-",
        menuName = "Zenlanix/Reports/Modules/TableOfContentsEndMarkerModule")]
    public class TableOfContentsEndMarkerModule : FlowModule
    {
        protected override void ApplyToFlowDocument(PdfFlowDocument flowDocument,
            ModuleDataSource moduleDataSource)
        {
            // Lays out the flow document to count final pages; call after all content modules.
            var fullGeneratedDocument = flowDocument.GetFixedDocument();
            int numberOfPagesRequired = fullGeneratedDocument.Pages.Count;

            var usedHeaders = moduleDataSource.HeaderInformation;
            // One header per page is expected; pages already covered need nothing.
            if (numberOfPagesRequired <= usedHeaders.Count) //No changes needed.
                return;

            int providedNumberOfHeaders = usedHeaders.Count;

            int numberOfMissingHeaders = numberOfPagesRequired - providedNumberOfHeaders;

            // Pads with the current marker, e.g. 7 pages and 4 headers adds 3 copies.
            for (int i = 0; i < numberOfMissingHeaders; i++)
            {
                moduleDataSource.HeaderInformation.Add(moduleDataSource.CurrentHeaderMarker);
            }
        }
    }
}
