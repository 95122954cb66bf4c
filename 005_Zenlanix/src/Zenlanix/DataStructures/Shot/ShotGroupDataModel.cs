/*
 * Data carried when comparing shot groups: the chosen shot with its index, plus the groups and a
 * shot count.
 */
using System.Collections.Generic;

namespace Zenlanix.DataStructures.Shot
{
    public class ShotGroupDataModel
    {
        public struct SelectedShot
        {
            public PerformanceShot Shot;
            public int ShotIndex;
        }

        public class ShotGroupsForComparison
        {
            public List<ShotGroup> ShotGroups;
            public SelectedShot SelectedShot;
            public int ShotCount;

            /// <summary>
            /// Reports only whether ShotGroups and the selected shot are set, not their contents,
            /// along with the count.
            /// </summary>
            public override string ToString()
            {
                return $"{nameof(ShotGroups)}?: {ShotGroups != null}, {nameof(SelectedShot)}?: {SelectedShot.Shot != null}, {nameof(ShotCount)}: {ShotCount}";
            }
        }
    }
}
