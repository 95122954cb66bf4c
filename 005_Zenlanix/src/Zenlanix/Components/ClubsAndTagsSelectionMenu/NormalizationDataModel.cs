/*
 * Holds the selected current and target ball and ball-group ids for a normalization choice, and a
 * payload that carries such ids together with a list of shots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public class NormalizationDataModel
    {
        public int selectedCurrentBallId = -1;
        public int selectedNormalizeToBallId = -1;
        public int selectedCurrentBallGroupId = -1;
        public int selectedNormalizeToBallGroupId = -1;
    }

    public class NormalizationUpdateData
    {
        public int currentBall;
        public int normalizeBall;
        public int currentBallGroup;
        public int normalizeBallGroup;
        /// <summary>
        /// Stays null unless it is assigned, because reference fields default to null.
        /// </summary>
        public List<PerformanceShot> shot;
    }
}
