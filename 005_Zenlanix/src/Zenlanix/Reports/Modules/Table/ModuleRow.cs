/*
 * A serializable row of module cells; GetCells returns a fresh list over the same cell objects.
 */
using System;
using System.Collections.Generic;

namespace Zenlanix.Reports.Modules.Table
{
    [Serializable]
    public class ModuleRow : Row
    {
        public List<ModuleCell> cells = new List<ModuleCell>();

        public override List<Cell> GetCells()
        {
            return new List<Cell>(cells);
        }
    }
}
