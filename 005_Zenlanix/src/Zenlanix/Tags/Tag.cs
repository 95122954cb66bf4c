/*
 * A serializable tag record holding a name, a snapshot of its group, a favorite flag and usage
 * fields. Identity and ordering both go by name, but Equals is case-sensitive while CompareTo
 * ignores case.
 */
using System;

namespace Zenlanix.Tags
{
    [Serializable]
    public class Tag : IComparable<Tag>, IComparable
    {
        public string name;
        public SerializableTagGroup tagGroup;
        public bool Favorite;

        public string JsonDateTime;
        public DateTime LastUsed { get; set; }
        public int UsedTimes;
        public bool Selected;

        public Tag(string str = null, SerializableTagGroup group = null, bool isFavorited = false, string date = null)
        {
            name = str;
            tagGroup = group;
            Favorite = isFavorited;
            JsonDateTime = date;
        }
        public override bool Equals(object other) {
            if (other == null) { return false;}
            var toBeCompared = other as Tag;
            // Equality uses an exact match on name, so "Foo" and "foo" are different tags even
            // though CompareTo ranks them as 0.
            return toBeCompared != null && name == toBeCompared.name;
        }

        public override int GetHashCode() {
            // A null name hashes to 0, which agrees with Equals treating two null names as equal.
            return name?.GetHashCode() ?? 0;
        }
        
        #region comparisionLogic
        public int CompareTo(Tag other)
        {
            if (other == null)
            {
                // A null tag ranks before this one, so the result is 1.
                return 1;
            }

            return TagComparisionLogic(other.name);
        }

        public int CompareTo(object obj)
        {
            if (obj != null)
            {
                var otherTagObject = obj as Tag;
                if(otherTagObject!=null)
                    return TagComparisionLogic(otherTagObject.name);
            }
            // Null values and objects that are not a Tag also rank before this tag.
            return 1;
        }

        private int TagComparisionLogic(string otherName)
        {
            return string.Compare(name, otherName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }

}
