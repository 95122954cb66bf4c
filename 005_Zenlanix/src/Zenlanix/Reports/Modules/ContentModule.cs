/*
 * Base for modules that turn a data source into one block of flow content, apply alignment and the
 * configured margins, and add it to a flow document. Subclasses supply the content through
 * ToPdfContent and may override ApplyAlignment, whose default leaves the content unchanged.
 */
using Zenlanix.Reports.Modules.DataSources;
using System;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules
{
    public abstract class ContentModule : FlowModule
    {
        [UnityEngine.SerializeField] protected Margins margins;
        [UnityEngine.SerializeField] protected ModuleAlignment alignment;

        protected abstract PdfFlowContent ToPdfContent(ModuleDataSource moduleDataSource);

        protected override void ApplyToFlowDocument(PdfFlowDocument flowDocument, ModuleDataSource moduleDataSource)
        {
            var moduleContent = GeneratePdfContent(moduleDataSource);
            if (moduleContent != null)
            {
                moduleContent.InnerMargins = margins.GetPdfMargins();
            }

            // A null from GeneratePdfContent is still passed to AddContent; any exception raised
            // there is logged by its message and not rethrown, so it does not reach the caller.
            try
            {
                flowDocument.AddContent(moduleContent);
            }
            catch (Exception ex)
            {
                Tools.Logger.LogError(ex.Message);
            }
        }
        /// <summary>
        /// Also called by MarginalsModule to build header and footer content outside the document
        /// body; returns null whenever ToPdfContent does.
        /// </summary>
        public PdfFlowContent GeneratePdfContent(ModuleDataSource moduleDataSource)
        {
            var content = ToPdfContent(moduleDataSource);
            if (content == null)
            {
                return null;
            }

            ApplyAlignment(content, alignment);

            content.InnerMargins = margins.GetPdfMargins();
            return content;
        }
        protected virtual void ApplyAlignment(PdfFlowContent content, ModuleAlignment alignment)
        {

        }

        public Margins GetMargins() => this.margins;
    }
}
