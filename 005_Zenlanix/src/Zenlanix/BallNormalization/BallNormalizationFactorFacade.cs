// The ball normalization data (balls and per-club factors) and its look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.BallNormalization
{
    public class BallNormalizationFactorFacade
    {
        /// <summary>
        /// A JSON text asset in Resources: { "Balls": [Ball...], "Factors": [BallFactor...] }.
        /// </summary>
        public const string DataResourcePath = "BallNormalization/BallNormalizationFactors";

        [Serializable]
        public class NormalizationData
        {
            public List<Ball> Balls = new List<Ball>();
            public List<BallFactor> Factors = new List<BallFactor>();
        }

        private readonly NormalizationData _data;

        public BallNormalizationFactorFacade()
        {
            TextAsset asset = Resources.Load<TextAsset>(DataResourcePath);
            _data = asset != null ? JsonConvert.DeserializeObject<NormalizationData>(asset.text) : null;
            _data ??= new NormalizationData();
        }

        public List<Ball> GetAllNonNormalizationBalls()
        {
            return _data.Balls.Where(x => !x.IsNormalizationBall).ToList();
        }

        public List<Ball> GetAllNormalizationBalls()
        {
            return _data.Balls.Where(x => x.IsNormalizationBall).ToList();
        }

        /// <summary>
        /// The factors for one ball normalized to one reference ball; a pair with no data gives
        /// factors of 1, which leaves the shot as it was.
        /// </summary>
        public BallFactor GetBallFactor(Club club, BallType ballType, NormalizationBallType normalizationBallType)
        {
            BallFactor factor = _data.Factors.FirstOrDefault(x =>
                x.club == club && x.ballType == (int)ballType && x.normalizationBallType == (int)normalizationBallType);
            return factor ?? new BallFactor { club = club, ballType = (int)ballType, normalizationBallType = (int)normalizationBallType };
        }

        /// <summary>
        /// A ball id of -1 stands for every ball of its group: the factors are averaged over all
        /// the pairs so chosen.
        /// </summary>
        public BallFactor GetBallFactorWithAverageGroup(Club club, BallType ballType, NormalizationBallType normalizationBallType,
            BallGroup ballGroup, BallGroup normalizationBallGroup)
        {
            List<int> currentBalls = (int)ballType == -1
                ? GetAllNonNormalizationBalls().Where(x => x.BallGroup == ballGroup).Select(x => x.BallType).ToList()
                : new List<int> { (int)ballType };
            List<int> normalizationBalls = (int)normalizationBallType == -1
                ? GetAllNormalizationBalls().Where(x => x.BallGroup == normalizationBallGroup).Select(x => x.BallType).ToList()
                : new List<int> { (int)normalizationBallType };

            List<BallFactor> factors = _data.Factors
                .Where(x => x.club == club && currentBalls.Contains(x.ballType) && normalizationBalls.Contains(x.normalizationBallType))
                .ToList();

            var average = new BallFactor { club = club, ballType = (int)ballType, normalizationBallType = (int)normalizationBallType };
            if (factors.Count > 0)
            {
                average.ballSpeed = factors.Average(x => x.ballSpeed);
                average.backSpin = factors.Average(x => x.backSpin);
                average.launchAngle = factors.Average(x => x.launchAngle);
            }
            return average;
        }
    }
}
