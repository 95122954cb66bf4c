/*
 * Base for types that produce a list of Row settings on demand.
 */
using System.Collections.Generic;

namespace Zenlanix.Reports.Modules
{
    public abstract class RowFactory
    {
        public abstract List<Row> ConstructRows();
    }
}
