/*
 * Adds page margins and the screenshot view controller to the shared report data. The first
 * constructor takes any DataSource, shares its data and attaches these two values. The copy
 * constructor carries both over and throws if either is null.
 */
using System;
using Zenlanix.Repositories;
using Zenlanix.Screenshots;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class ModuleDataSource : DataSource
    {
        // Generic Data
        public Margins PageMargins { get; }
        public ScreenshotViewController ScreenshotViewController { get; }

        public ModuleDataSource(DataSource moduleDataSource, Margins pageMargins, ScreenshotViewController screenshotViewController, SessionDataAggregator sessionDataAggregator) : base(moduleDataSource, sessionDataAggregator)
        {
            PageMargins = pageMargins;
            ScreenshotViewController = screenshotViewController;
        }

        /// <summary>
        /// Copy constructor; the margins and the controller are copied by reference.
        /// </summary>
        public ModuleDataSource(ModuleDataSource moduleDataSource, SessionDataAggregator sessionDataAggregator) : base(moduleDataSource, sessionDataAggregator)
        {
            if (moduleDataSource == null)
            {
                Debug.LogError("ModuleDataSource was null!");
                PageMargins = new Margins();
                return;
            }

            PageMargins = moduleDataSource.PageMargins;

            if (PageMargins == null) throw new NullReferenceException("PageMargins was null!");
            ScreenshotViewController = moduleDataSource.ScreenshotViewController;
            if (ScreenshotViewController == null) throw new NullReferenceException("ScreenshotViewController was null!");
        }

        /// <summary>
        /// Returns the source as ModuleDataSource or throws InvalidCastException, so callers never
        /// get null.
        /// </summary>
        public static ModuleDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is ModuleDataSource moduleDataSource) return moduleDataSource;
            throw new InvalidCastException("Failed to cast DataSource to ModuleDataSource");
        }
    }
}
