/*
 * Reports the distance to the active target, either from a specific target-practice shot or, when
 * no shot is given, from the current target mode. For a null shot it looks up the active shot
 * group. If that group carries a tag from the TargetPractice tag group and the target mode manager
 * exists, it returns the manager's target distance marked good. For a real shot it uses the shot's
 * static or randomized target distance, converted for display.
 */
using System;
using System.Linq;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using SelmeDex.Models;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class HitTargetParameterTemplate : DistanceParameterTemplate
    {
        /// <summary>
        /// Tag group name matched against the active shot group's tags to decide whether that group
        /// is in target practice.
        /// </summary>
        private const string TagGroupName = "TargetPractice";
        private DataSystem.DataSystemFacade _dataSystemFacade;

        public HitTargetParameterTemplate
            (DisplayInfo displayInfo, 
            DataSystem.DataSystemFacade dataSystemFacade)
            : base(displayInfo)
        {
            _dataSystemFacade = dataSystemFacade;
            _lockLevel = SubscriptionLevel.Prem;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.HitTargetDistance;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                var shotGroup = _dataSystemFacade.GetActiveShotGroup();
                var targetPracticeManager = ServiceLocator.Instance.TargetModeManager;
                if (shotGroup != null)
                {
                    var count = shotGroup.Tags.Where(t => t.tagGroup.tagGroupName == TagGroupName).Count();
                    if (count > 0 && targetPracticeManager != null)
                    {
                        // This distance is returned as stored, without ConvertValue or IsGoodData,
                        // unlike the per-shot path below.
                        return (targetPracticeManager.TargetData.targetDistance, true);
                    }
                }
                return (0, false);
            }

            float shotValue = 0;
            bool isShotDataGood = false;

            if (shot.UsesTargetPractice)
            {
                // Static targets use TargetPosition; otherwise the per-shot RandomizedDistance
                // applies.
                var targetDistance = shot.IsStatic ? shot.TargetPosition : shot.RandomizedDistance;
                shotValue = ConvertValue(targetDistance);
                isShotDataGood = IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
