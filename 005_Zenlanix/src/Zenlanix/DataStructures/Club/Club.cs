// The club a shot group is hit with (stored as JSON in ShotGroup.ClubJson).
using System;

namespace Zenlanix.DataStructures.Club
{
    [Serializable]
    public class Club
    {
        /// <summary>
        /// Numbered from 1 in bag order (club head images are indexed by value - 1); several callers
        /// use their own spelling of the same type, so the spellings share one value.
        /// </summary>
        public enum ClubTypes
        {
            Custom = 0,
            Driver = 1,
            DR = Driver,
            DRIVER = Driver,
            Fairway = 2,
            FairwayWood = Fairway,
            FAIRWAY_WOOD = Fairway,
            Wood = Fairway,
            Hybrid = 3,
            HYBRID = Hybrid,
            RescueClub = Hybrid,
            Iron = 4,
            IRON = Iron,
            Irons = Iron,
            Wedge = 5,
            WEDGE = Wedge,
            Putter = 6,
            PUTTER = Putter
        }

        public int ClubType { get; set; }
        public string ClubName { get; set; }

        /// <summary>
        /// A club reads as its name, e.g. in the list of a session's clubs.
        /// </summary>
        public override string ToString()
        {
            return ClubName;
        }
    }
}
