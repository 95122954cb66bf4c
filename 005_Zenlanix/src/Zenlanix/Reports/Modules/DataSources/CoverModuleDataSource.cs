/*
 * Pairs a module data source with a PdfFixedDocument holding cover content. One constructor
 * attaches a supplied document, and the copy constructor carries another cover source's document
 * reference over under a new session aggregator. TableOfContentsModule gets its source through
 * TryCast, which throws rather than returning null.
 */
using Zenlanix.Repositories;
using Zenlanix.Tools;
using System;
using Xfinium.Pdf;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class CoverModuleDataSource : ModuleDataSource
    {
        public PdfFixedDocument ContentDocument { get; }

        public CoverModuleDataSource(ModuleDataSource moduleDataSource, PdfFixedDocument contentDocument, SessionDataAggregator sessionDataAggregator)
            : base(moduleDataSource, sessionDataAggregator)
        {
            this.ContentDocument = contentDocument;
        }

        public CoverModuleDataSource(CoverModuleDataSource coverModuleDataSource, SessionDataAggregator sessionDataAggregator) : base(coverModuleDataSource, sessionDataAggregator)
        {
            // A null source is logged and leaves the document null, and a source without a
            // document throws.
            if (coverModuleDataSource == null)
            {
                Logger.LogError("CoverModuleDataSource was null!");
                return;
            }
            this.ContentDocument = coverModuleDataSource.ContentDocument;

            if (this.ContentDocument == null)
            {
                throw new NullReferenceException("ContentDocument was null!");
            }
        }

        public static CoverModuleDataSource TryCast(DataSource dataSource)
        {
            CoverModuleDataSource result = dataSource as CoverModuleDataSource;
            if (result != null)
            {
                return result;
            }
            // Reached for a null input as well as for other DataSource types.
            throw new InvalidCastException("Failed to cast DataSource to CoverModuleDataSource");
        }
    }
}
