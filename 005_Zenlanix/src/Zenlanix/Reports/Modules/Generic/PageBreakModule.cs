/*
 * A flow-document module that adds no content of its own; applying it only makes the flow document
 * continue on a new page.
 */
using Zenlanix.Reports.Modules.DataSources;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules.Generic
{
    [UnityEngine.CreateAssetMenu(menuName = "Zenlanix/Reports/Modules/PageBreakModule")]
    public class PageBreakModule : FlowModule
    {
        protected override void ApplyToFlowDocument(PdfFlowDocument document, ModuleDataSource moduleDataSource)
        {
            document.StartNewPage();
        }
    }
}
