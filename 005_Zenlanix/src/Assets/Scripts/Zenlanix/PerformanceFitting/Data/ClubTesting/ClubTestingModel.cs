using ClubRecommendationAlgorithm;
using Scripts.Data.PerformanceFittingData;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting
{
    /// <accessModifier>Public</accessModifier>
    /// <summary>
    /// Not at all a view model, just a model. Used more as POCO than as UI model
    /// </summary>
    public class ClubTestingModel
    {
        /// <summary>
        /// Plain data for one club entry on the club testing screen.
        /// </summary>
        public int itemIndex;
        public string clubId;
        public string clubImageId;
        public string clubName;
        public string clubLoft;
        public string clubBrand;
        public int clubImageIndex;
        public Color clubColor;
        public bool useForTesting;
        /// <summary>
        /// Shots recorded with this club; the double fields hold values shown for it, including
        /// deltas for launch angle and spin.
        /// </summary>
        public List<PerformanceShot> shots;
        public double carryRange;
        public double total;
        public double ballSpeed;
        public double launchAngle;
        public double launchAngleDeltaGain;
        public double spinRate;
        public double spinRateDeltaGain;
        public ShaftFlex shaftFlex;
        public bool isGamerClub;
    }
}
