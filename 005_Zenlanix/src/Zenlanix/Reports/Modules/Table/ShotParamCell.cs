/*
 * A module cell that also stores a ShotParameter value.
 */
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.UnitDisplay;
using System;

namespace Zenlanix.Reports.Modules.Table
{
    [Serializable]
    public class ShotParamCell : ModuleCell
    {
        public ShotParameter shotParameter;
    }
}
