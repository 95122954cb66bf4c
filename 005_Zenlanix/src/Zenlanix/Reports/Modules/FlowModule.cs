/*
 * Base for modules that add content to a flow-layout PDF document. ApplyToDocument passes on only
 * when the document is a PdfFlowDocument and the data source is a ModuleDataSource. Any other
 * combination, including null for either, throws InvalidCastException.
 */
using Zenlanix.Reports.Modules.DataSources;
using System;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules
{
    public abstract class FlowModule : Module
    {
        protected abstract void ApplyToFlowDocument(PdfFlowDocument flowDocument, ModuleDataSource moduleDataSource);

        public override void ApplyToDocument(PdfDocument document, DataSource dataSource)
        {
            if(document is PdfFlowDocument)
            {
                if (dataSource is ModuleDataSource)
                {
                    ApplyToFlowDocument(document as PdfFlowDocument, dataSource as ModuleDataSource);
                    return;
                }
            }
            throw new InvalidCastException($"PdfDocument was invalidly attempted to be cast to a PdfFlowDocument. This is most likely the result of a ContentModule being placed in an incorrect section of a Report");
        }
    }
}
