/*
 * Computes carry and total distance by running the flight equation over a pooled buffer of ball
 * positions. The short overload sets azimuth and spin axis to zero. Both overloads return the
 * default pair, zero carry and zero total, when the trajectory call reports failure.
 */
using System;
using System.Buffers;
using System.Linq;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services.Interfaces;
using FlightEquationCSharp;

namespace ClubRecommendationAlgorithm.Services
{
    /// <summary>
    /// Provided for backwards compatibility & internal testing only.
    /// </summary>
    [Obsolete("Provided for backwards compatibility & internal testing only. You should instead pass in your own implementation of IDistanceCalculationService where applicable.")]
    public class LegacyDistanceCalculationService : IDistanceCalculationService
    {
        public CarryAndTotalDistance CalculateTotalDistance(
            double ballSpeedMps,
            double launchAngleDeg,
            double spinRpm,
            int numberPoints = 2000)
        {
            return CalculateTotalDistance(ballSpeedMps, launchAngleDeg, 0, spinRpm, 0, numberPoints);
        }

        public CarryAndTotalDistance CalculateTotalDistance(
            double ballSpeedMps,
            double launchAngleDeg,
            double azimuthDeg,
            double spinRpm,
            double spinAxisDeg,
            int numberPoints = 2000)
        {
            var carry = 0d;

            // The pool may hand back a larger array than requested, so unused slots can be null;
            // they are skipped below.
            var ballPoints = ArrayPool<BallPosition>.Shared.Rent(numberPoints);
            
            try
            {
                var result = FlightEquation.GetTrajectory(
                    ballSpeedMps,
                    launchAngleDeg,
                    azimuthDeg,
                    spinRpm,
                    spinAxisDeg,
                    ref carry,
                    ref ballPoints,
                    ref numberPoints
                );

                if (result)
                {
                    // Total is the largest Z reached among the recorded positions.
                    return new CarryAndTotalDistance(carry, ballPoints.Where(x => x != null).Max(x => x.Z));
                }
            }
            finally
            {
                // Clearing on return drops the position references before the array goes back to
                // the shared pool.
                ArrayPool<BallPosition>.Shared.Return(ballPoints, true);
            }

            return default;
        }
    }
}
