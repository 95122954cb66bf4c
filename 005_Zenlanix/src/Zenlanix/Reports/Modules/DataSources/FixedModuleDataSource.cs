/*
 * Module data source that also carries the finished PDF document and an advertising flag; all
 * other data is shared with the wrapped module source.
 */
using System;
using Zenlanix.Repositories;
using Zenlanix.Screenshots;
using Xfinium.Pdf;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class FixedModuleDataSource : ModuleDataSource
    {
        public PdfFixedDocument FinalDocument { get; }
        public bool UsesAdvertising { get; }

        public FixedModuleDataSource(ModuleDataSource moduleDataSource, PdfFixedDocument finalDocument, bool usesAdvertising, SessionDataAggregator sessionDataAggregator) : base(moduleDataSource, sessionDataAggregator)
        {
            FinalDocument = finalDocument;
            UsesAdvertising = usesAdvertising;
        }

        /// <summary>
        /// Throws InvalidCastException instead of returning null when the source is another type.
        /// </summary>
        public static FixedModuleDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is FixedModuleDataSource fixedModuleDataSource) return fixedModuleDataSource;
            throw new InvalidCastException("Failed to cast DataSource to FixedModuleDataSource");
        }
    }
}
