/*
 * Checks whether two tag lists hold equal tags in the same positions after sorting both with the
 * case-insensitive CompareTo.
 */
using System.Collections.Generic;

namespace Zenlanix.Tags
{
    public class TagListCompare
    {
        public static bool AreTagListsEqual(List<Tag> list1, List<Tag> list2) {
            if(list1.Count != list2.Count) return false;
            // Both of the caller's lists are sorted in place, and the elements are then matched
            // with the case-sensitive Equals.
            list1.Sort();
            list2.Sort();
            
            for (int i = 0; i < list1.Count; i++) {
                if (!list1[i].Equals(list2[i])) { return false; }
            }
            return true;
        }
    }
}
