/*
 * Identifies a shot group by its club, ball and tag list, with equality based on those three
 * fields. One constructor rejects any null part, while the other copies a ShotGroup's parts as
 * they are and logs a warning for each one that is null.
 */
using System;
using System.Collections.Generic;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.Tags;

namespace Zenlanix.Data.Session.Models
{
    public class ShotGroupStamp
    {
        public Club club;
        public Ball ball;
        public List<Tag> tags;

        public ShotGroupStamp(Club club, Ball ball, List<Tag> tags)
        {
            this.club = club ?? throw new ArgumentNullException("club was null!");
            this.ball = ball ?? throw new ArgumentNullException("ball was null!");
            this.tags = tags ?? throw new ArgumentNullException("tags was null!");
        }

        /// <summary>
        /// This keeps the shot group's own tag list reference rather than a copy, so later changes
        /// to that list show up here.
        /// </summary>
        public ShotGroupStamp(ShotGroup shotGroup)
        {
            club = shotGroup.Club;
            ball = shotGroup.Ball;
            tags = shotGroup.Tags;
            
            this.Log(shotGroup.Club == null ? "[Warning] ShotGroupStamp.club was null!".AsWarning() : null);
            this.Log(shotGroup.Ball == null ? "[Warning] ShotGroupStamp.ball was null!".AsWarning() : null);
            this.Log(shotGroup.Tags == null ? "[Warning] ShotGroupStamp.tags was null!".AsWarning() : null);    
        }
        
        /// <summary>
        /// Passing null throws instead of returning false. Club is matched by name, ball by type,
        /// and tags as a set of equal size; null fields on either stamp make them unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj was null!");
            }

            var equal = false;
            if (obj is ShotGroupStamp)
            {
                var other = (ShotGroupStamp) obj;
                // For example, stamps with the same ClubName and BallType and with tags [A, B] and
                // [B, A] compare equal, because tag order is ignored.
                var clubsEqual = club != null && other.club != null && club.ClubName.Equals(other.club.ClubName);
                var ballsEqual = ball != null && other.ball != null && ball.BallType.Equals(other.ball.BallType);
                var tagCountsEqual = tags != null && other.tags != null && tags.Count == other.tags.Count;

                // Returns false at the first tag the other list does not contain.
                if (tagCountsEqual)
                {
                    foreach (var tag in tags)
                    {
                        if (!other.tags.Contains(tag))
                        {
                            return false;
                        }
                    }
                }
                
                equal = clubsEqual && ballsEqual && tagCountsEqual;
            }

            return equal;
        }

        /// <summary>
        /// Returns the default per-object hash rather than one built from club, ball and tags.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
