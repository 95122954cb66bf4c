/*
 * Pairs a module data source with a PdfFixedDocument holding an advertisement page's content. One
 * constructor attaches a supplied document to an existing module source. The other copies an
 * advertisement source under a given session aggregator and shares its document reference. TryCast
 * narrows a general DataSource to this type or throws.
 */
using Zenlanix.Repositories;
using Zenlanix.Tools;
using System;
using Xfinium.Pdf;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class AdvertisementModuleDataSource : ModuleDataSource
    {
        public PdfFixedDocument ContentDocument { get; }

        public AdvertisementModuleDataSource(ModuleDataSource moduleDataSource, PdfFixedDocument contentDocument, SessionDataAggregator sessionDataAggregator)
            : base(moduleDataSource, sessionDataAggregator)
        {
            this.ContentDocument = contentDocument;
        }

        public AdvertisementModuleDataSource(AdvertisementModuleDataSource adModuleDataSource, SessionDataAggregator sessionDataAggregator) : base(adModuleDataSource, sessionDataAggregator)
        {
            // A null source is only logged and leaves ContentDocument null, while a non-null
            // source without a document throws.
            if (adModuleDataSource == null)
            {
                Logger.LogError("AdvertisementModuleDataSource was null!");
                return;
            }
            this.ContentDocument = adModuleDataSource.ContentDocument;

            if (this.ContentDocument == null)
            {
                throw new NullReferenceException("ContentDocument was null!");
            }
        }

        public static AdvertisementModuleDataSource TryCast(DataSource dataSource)
        {
            AdvertisementModuleDataSource result = dataSource as AdvertisementModuleDataSource;
            if (result != null)
            {
                return result;
            }
            // Reached for a null input as well as for any other DataSource type, since 'as' yields
            // null for both.
            throw new InvalidCastException("Failed to cast DataSource to AdvertisementModuleDataSource");
        }
    }
}
