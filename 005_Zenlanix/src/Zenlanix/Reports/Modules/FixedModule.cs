/*
 * Base for modules that write onto a fixed-layout PDF document. ApplyToDocument checks both
 * argument types and throws InvalidCastException for a wrong document or data source. Only after
 * both checks pass does it hand the cast values to the subclass's ApplyToFixedDocument.
 */
using Zenlanix.Reports.Modules.DataSources;
using Xfinium.Pdf;

namespace Zenlanix.Reports.Modules
{
    
    public abstract class FixedModule : Module
    {
        protected abstract void ApplyToFixedDocument(PdfFixedDocument fullGeneratedDocument, FixedModuleDataSource dataSource);

        public override void ApplyToDocument(PdfDocument document, DataSource dataSource)
        {
            if (!(document is PdfFixedDocument))
            {
                throw new System.InvalidCastException($"document is not of type PdfFixedDocument");
            }
            
            if (!(dataSource is FixedModuleDataSource))
            {
                throw new System.InvalidCastException($"dataSource is not of type FixedModuleDataSource");
            }

            ApplyToFixedDocument(document as PdfFixedDocument, dataSource as FixedModuleDataSource);
        }
    }
}
