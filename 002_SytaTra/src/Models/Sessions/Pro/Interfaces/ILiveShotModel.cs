/*
 * Adds live-shot measurements and metadata to the shared shot contract. Every value member is
 * nullable, so an implementer can leave any measurement unset.
 */
using System;

namespace SytaTra.Models.Sessions.Pro.Interfaces
{
    public interface ILiveShotModel : IShotModel
    {
        string CallerApplication { get; set; }

        string Comment { get; set; }

        bool? Ignored { get; set; }

        long? DeviceId { get; set; }

        long? BallTypeId { get; set; }

        string BallName { get; set; }

        double? BallSpeedMs { get; set; }

        double? AzimuthDeg { get; set; }

        double? ElevationDeg { get; set; }

        double? BackSpinRpm { get; set; }

        double? SideSpinRpm { get; set; }

        /// <summary>
        /// TotalSpinRpm is its own settable member rather than a computed one, so nothing in this
        /// contract keeps it consistent with BackSpinRpm and SideSpinRpm.
        /// </summary>
        double? TotalSpinRpm { get; set; }

        double? FlightCarryDistanceM { get; set; }

        /// <summary>
        /// Carry and total distance are set independently; this contract enforces no ordering
        /// between them.
        /// </summary>
        double? FlightTotalDistanceM { get; set; }

        double? FlightOfflineDistanceM { get; set; }

        double? FlightMaxHeightM { get; set; }

        double? FlightDescentAngleDeg { get; set; }

        Guid? SdkValidationToken { get; set; }

        long? ShotSourceId { get; set; }

        double? ShotDirectionDeg { get; set; }
    }
}
