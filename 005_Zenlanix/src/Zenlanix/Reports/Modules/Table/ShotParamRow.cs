/*
 * A serializable row of ShotParamCell entries; GetCells copies them into a new List<Cell> sharing
 * the same cells.
 */
using System;
using System.Collections.Generic;

namespace Zenlanix.Reports.Modules.Table
{
    [Serializable]
    public class ShotParamRow : Row
    {
        public List<ShotParamCell> cells;

        public ShotParamRow(ShotParamRow shotParamRow)
        {

        }

        public override List<Cell> GetCells()
        {
            return new List<Cell>(cells);
        }
    }
}
