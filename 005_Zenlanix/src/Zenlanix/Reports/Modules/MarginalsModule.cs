/*
 * Sets the running header and footer of a flow document from two content modules. Each side is
 * handled only when its module is assigned. Any content already in the current header or footer is
 * cleared, then a new header or footer is built from the module's generated content and replaces
 * the old one. An unassigned module leaves that side of the document as it was.
 */
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Reports.Modules.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "MarginalsModule-", menuName = "Zenlanix/Reports/Modules/MarginalsModule")]
    public class MarginalsModule : FlowModule, IContainerModule
    {
        [SerializeField] private ContentModule headerModule;
        [SerializeField] private ContentModule footerModule;

        public List<Module> GetContainedModules()
        {
            // Lists both slots even when one is unassigned, so the list always has two entries and
            // may hold null.
            return new List<Module>() { headerModule, footerModule };
        }

        protected override void ApplyToFlowDocument(PdfFlowDocument document, ModuleDataSource moduleDataSource)
        {
            if (headerModule != null)
            {
                if (document.HeadersFooters?.MainHeader?.Content != null)
                {
                    document.HeadersFooters.MainHeader.Content.Clear();
                }
                    
                var pdfFlowDocumentHeader = new PdfFlowDocumentHeader();
                    
                pdfFlowDocumentHeader.Content.Add(headerModule.GeneratePdfContent(moduleDataSource));

                document.HeadersFooters.MainHeader = pdfFlowDocumentHeader;
            }

            if (footerModule != null)
            {
                if (document.HeadersFooters?.MainFooter?.Content != null)
                {
                    document.HeadersFooters.MainFooter.Content.Clear();
                }
                    
                var pdfFlowDocumentFooter = new PdfFlowDocumentFooter();
                    
                pdfFlowDocumentFooter.Content.Add(footerModule.GeneratePdfContent(moduleDataSource));
                
                document.HeadersFooters.MainFooter = pdfFlowDocumentFooter;
            }
        }
    }
}
