/*
 * Base for modules that expand one data source into an ordered list of module and data source
 * pairs.
 */
using Zenlanix.Reports.Modules.DataSources;
using System.Collections.Generic;

namespace Zenlanix.Reports.Modules
{
    public abstract class FactoryModule : Module
    {
        public abstract List<(Module, DataSource)> GetModuleDataSourceTuples(DataSource dataSource);
    }
}
