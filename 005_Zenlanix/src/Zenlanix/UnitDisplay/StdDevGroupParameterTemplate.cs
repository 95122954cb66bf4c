using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// Reports the population standard deviation of one parameter across a group of shots, shown
    /// with a leading "±".
    /// </summary>
    public class StdDevGroupParameterTemplate : GroupParameterTemplate
    {
        public StdDevGroupParameterTemplate(DisplayInfo displayInfo) : base(displayInfo) { }
        public StdDevGroupParameterTemplate(DisplayInfo displayInfo, ParameterTemplate template) : base(displayInfo, template) { }

        /// <summary>
        /// With an empty list the result is 0 and marked unset, so it displays as "-".
        /// </summary>
        public override DataInfo ProduceDataInfo(List<PerformanceShot> allShots)
        {
            float sdValue = 0f;
            bool isValueSet = false;

            if (allShots.Count > 0)
            {
                (float, bool) sdSet = ShotAccuracy(allShots);
                sdValue = sdSet.Item1;
                isValueSet = sdSet.Item2;
            }

            // A locked or restricted template passes locked=true, which makes the value display as
            // "-" even when it is computed.
            return new DataInfo(DisplayInfo, sdValue, _parameter, _calculationType, isValueSet, IsLocked || IsRestricted, GetDisplayValue);
        }

        (float, bool) ShotAccuracy(List<PerformanceShot> shots)
        {
            float returnValue = 0f;
            bool setValue = false;
            if (shots.Count > 0)
            {
                //create a list of enabled shot DataInfo (float, bool)
                List<DataInfo> enabledShots = new List<DataInfo>();
                shots.ForEach(shot =>
                {
                    // If functionDataInfo is null, shotData is null and reading IsValueSet on it
                    // throws, so the delegate must be assigned before use.
                    DataInfo shotData = functionDataInfo?.Invoke(shot);
                    if (shot.Enabled && shotData.IsValueSet && !shotData.IsValueLocked)
                    {
                        enabledShots.Add(shotData);
                    }
                });

                //check that there is a set and active shot to sample from
                if (enabledShots.Count() > 0)
                {
                    // Find the Average
                    (float shotAverage, bool isAverageSet) = ShotAverage(shots);

                    if (isAverageSet == true)
                    {
                        //get the square of the difference between an actual value and the mean for all actual values
                        float totalDistance = 0f;
                        float averageCounter = 0f;
                        // This divides by N, not N-1, so it is the population deviation. Example:
                        // values 2, 4, 6 give mean 4, squared sum 8, and sqrt(8/3) ≈ 1.63.
                        enabledShots.ForEach(data =>
                        {
                            totalDistance = totalDistance + SquareDifference(data.GetValue(), shotAverage);
                            averageCounter++;
                        });

                        //if we have at least one set value, then calculate the standard deviation and set the flags for display
                        if (averageCounter > 0)
                        {
                            // averageCounter is at least 1 here, because enabledShots is not
                            // empty, so there is no division by zero.
                            returnValue = Mathf.Sqrt(totalDistance / averageCounter);
                            setValue = true;
                        }
                    }
                }
            }

            return (returnValue, setValue);
        }

        float SquareDifference(float a, float b)
        {
            float diff = a - b;
            return diff * diff;
        }

        (float, bool) ShotAverage(List<PerformanceShot> shots)
        {
            float shotAverage = 0f;
            bool isAverageSet = false;

            if (shots.Count > 0)
            {
                //create a list of enabled shot DataInfo (float, bool)
                List<DataInfo> enabledShots = new List<DataInfo>();
                shots.ForEach(shot =>
                {
                    DataInfo shotData = functionDataInfo?.Invoke(shot);
                    if (shot.Enabled && shotData.IsValueSet && !shotData.IsValueLocked)
                    {
                        enabledShots.Add(shotData);
                    }
                });

                //if there are enabled set values--set the average
                if (enabledShots.Count() > 0)
                {
                    shotAverage = enabledShots.Average(data => data.GetValue());
                    isAverageSet = IsGoodData(shotAverage);
                }
            }

            return (shotAverage, isAverageSet);
        }

        public override string GetDisplayValue(DataInfo info)
        {
           // The Rounding string is a numeric format such as "F1". For example, 1.63 with "F1"
           // shows as "±1.6".
           return "±" + info.GetValue().ToString(info.GetDisplayInfo().Rounding);
        }
    }
}
