/*
 * Tracks progress through a gapping session. Each selected club from a Configuration gets its own
 * count of shots left, and the active club moves on when its count reaches zero. Initialize builds
 * the per-club list and tags the data system's active shot group with the first club. Each
 * HandleOnShotTaken call decrements the active club; NextClub then either opens and tags a new
 * shot group for the next club or raises OnEndDataCollection after the last one. The string and
 * int getters report what is left for the active club and across all clubs, for display.
 */
using System;
using System.Collections.Generic;
using Zenlanix.DataStructures.Club;
using DataSystem;
using UnityEngine;
using Zenject;

namespace Zenlanix.Workflows.Gap
{
    [CreateAssetMenu(fileName = "ActiveConfiguration-", menuName = "Zenlanix/Workflows/Gap/ActiveConfiguration")]
    public class ActiveConfiguration : ScriptableObject
    {
        public Configuration Configuration { get; private set; }

        private DataSystemFacade _dataSystemFacade;

        private List<GapClub> clubs = new List<GapClub>();

        private int activeClubIndex;

        public Action OnEndDataCollection;

        /// <summary>
        /// Held by value in the list, so any change must be made on a copy and written back.
        /// </summary>
        private struct GapClub
        {
            public Club Club;
            public int ShotsLeft;
        }
        
        public void Initialize(Configuration configuration, DataSystemFacade dataSystemFacade)
        {
            clubs.Clear();
            this.Configuration = configuration;
            _dataSystemFacade = dataSystemFacade;
            // Every club starts with the same ShotsPerClub; with no clubs selected the list stays
            // empty and the getters that index clubs[activeClubIndex] throw.
            for (int i = 0; i < this.Configuration.GetClubCount; i++)
            {
                GapClub gapClub = new GapClub();
                gapClub.Club = this.Configuration.SelectedClubs[i];
                gapClub.ShotsLeft = this.Configuration.ShotsPerClub;
                clubs.Add(gapClub);
            }
            activeClubIndex = 0;
            SetupShotGroup();
        }

        public void HandleOnShotTaken()
        {
            // Because GapClub is a struct, decrementing the local copy alone would leave the list
            // unchanged, so it is stored back at the same index.
            GapClub gapClub = clubs[activeClubIndex];
            gapClub.ShotsLeft = gapClub.ShotsLeft - 1;
            clubs[activeClubIndex] = gapClub;
            // With ShotsPerClub 3, the third call for a club takes ShotsLeft from 1 to 0 and
            // switches clubs.
            if (clubs[activeClubIndex].ShotsLeft == 0)
            {
                NextClub();
            }
        }

        public void NextClub()
        {
            int index = activeClubIndex;
            index++;
            // With 4 clubs, a call on index 3 gives 4 > 3, so collection ends and activeClubIndex
            // stays on the last club, keeping the getters in range.
            if (index > clubs.Count - 1)
            {
                TriggerOnEndDataCollection();
                return;
            }

            activeClubIndex = index;
            // The new group must exist first, because SetupShotGroup tags whichever group the
            // facade reports as active.
            _dataSystemFacade.CreateShotGroup(true);
            SetupShotGroup();
        }

        public void TriggerOnEndDataCollection()
        {
            OnEndDataCollection?.Invoke();
        }

        public string GetCurrentShotsString()
        {
            return $"{clubs[activeClubIndex].ShotsLeft}/{Configuration.ShotsPerClub}";
        }

        public string GetTotalShotsString()
        {
            return $"{CalculateTotalShotsLeft()}/{Configuration.GetTotalShots}";
        }

        public int GetCurrentShotsInt()
        {
            return clubs[activeClubIndex].ShotsLeft;
        }

        public int GetTotalShotsInt()
        {
            return CalculateTotalShotsLeft();
        }

        public string GetActiveClubName()
        {
            return clubs[activeClubIndex].Club.ClubName.ToString();
        }

        /// <summary>
        /// Sums what is left over all clubs; e.g. 3 clubs with 2, 5 and 5 left give 12.
        /// </summary>
        private int CalculateTotalShotsLeft()
        {
            int total = 0;
            for (int i = 0; i < clubs.Count; i++)
            {
                total += clubs[i].ShotsLeft;
            }

            return total;
        }

        private void SetupShotGroup()
        {
            ShotGroup shotGroup = _dataSystemFacade.GetActiveShotGroup();
            // With no active group nothing is tagged; the ball type is set only once a ball has
            // been chosen.
            if (shotGroup == null)
            {
                return;
            }
            shotGroup.ClubName = clubs[activeClubIndex].Club.ClubName;
            shotGroup.Club = clubs[activeClubIndex].Club;
            shotGroup.Club.ClubType = clubs[activeClubIndex].Club.ClubType;
            if (Configuration.SelectedBall == null)
            {
                return;
            }

            shotGroup.BallType = (int)Configuration.SelectedBall.BallType;
        }
    }
}
