using System;
using SytaTra.Models.Sessions.Pro.Interfaces;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class PerformanceShotModel.
    /// </summary>
    /// <seealso cref="IPerformanceShotModel" />
    /// <seealso cref="ILiveShotModel" />
    public class PerformanceShotModel : IPerformanceShotModel
    {
        /// <summary>
        ///     Gets or sets the session foreign key.
        /// </summary>
        /// <value>The session foreign key.</value>
        public int? SessionForeignKey { get; set; }

        /// <summary>
        ///     Gets or sets the shot group foreign key.
        /// </summary>
        /// <value>The shot group foreign key.</value>
        public int? ShotGroupForeignKey { get; set; }

        /// <summary>
        ///     Gets or sets the enabled.
        /// </summary>
        /// <value>The enabled.</value>
        public int? Enabled { get; set; }

        /// <summary>
        ///     Gets or sets the uses target practice.
        /// </summary>
        /// <value>The uses target practice.</value>
        public int? UsesTargetPractice { get; set; }

        /// <summary>
        ///     Gets or sets the target position.
        /// </summary>
        /// <value>The target position.</value>
        public double? TargetPosition { get; set; }

        /// <summary>
        ///     Gets or sets the target radius.
        /// </summary>
        /// <value>The target radius.</value>
        public double? TargetRadius { get; set; }

        /// <summary>
        ///     Gets or sets the target minimum distance.
        /// </summary>
        /// <value>The target minimum distance.</value>
        public double? TargetMinDistance { get; set; }

        /// <summary>
        ///     Gets or sets the target maximum distance.
        /// </summary>
        /// <value>The target maximum distance.</value>
        public double? TargetMaxDistance { get; set; }

        /// <summary>
        ///     Gets or sets the target hit distance.
        /// </summary>
        /// <value>The target hit distance.</value>
        public double? TargetHitDistance { get; set; }

        /// <summary>
        ///     Gets or sets the target hit.
        /// </summary>
        /// <value>The target hit.</value>
        public int? TargetHit { get; set; }

        /// <summary>
        ///     Gets or sets the is static.
        /// </summary>
        /// <value>The is static.</value>
        public int? IsStatic { get; set; }

        /// <summary>
        ///     Gets or sets the randomized distance.
        /// </summary>
        /// <value>The randomized distance.</value>
        public double? RandomizedDistance { get; set; }

        /// <summary>
        ///     Gets or sets the randomized radius.
        /// </summary>
        /// <value>The randomized radius.</value>
        public double? RandomizedRadius { get; set; }

        /// <summary>
        ///     Gets or sets the right handed.
        /// </summary>
        /// <value>The right handed.</value>
        public int? RightHanded { get; set; }

        /// <summary>
        ///     Gets or sets the unique identifier json.
        /// </summary>
        /// <value>The unique identifier json.</value>
        public string GuidJson { get; set; }

        /// <summary>
        ///     Gets or sets the altimeter data json.
        /// </summary>
        /// <value>The altimeter data json.</value>
        public string AltimeterDataJson { get; set; }

        /// <summary>
        ///     Gets or sets the impact offset information json.
        /// </summary>
        /// <value>The impact offset information json.</value>
        public string ImpactOffsetJson { get; set; }

        /// <summary>
        ///     Gets or sets the has screen impact information json.
        /// </summary>
        /// <value>The has screen impact information json.</value>
        public string HasScreenImpactJson { get; set; }

        /// <summary>
        ///     Gets or sets the face to path information json.
        /// </summary>
        /// <value>The face to path information json.</value>
        public string FaceToPathJson { get; set; }

        /// <summary>
        ///     Gets or sets the club json.
        /// </summary>
        /// <value>The club json.</value>
        public string ClubJson { get; set; }

        /// <summary>
        ///     Gets or sets the ball json.
        /// </summary>
        /// <value>The ball json.</value>
        public string BallJson { get; set; }

        /// <summary>
        ///     Gets or sets the spin axis degrees information json.
        /// </summary>
        /// <value>The spin axis degrees information json.</value>
        public string SpinAxisDegreesJson { get; set; }

        /// <summary>
        ///     Gets or sets the spin processed.
        /// </summary>
        /// <value>The spin processed.</value>
        public int? SpinProcessed { get; set; }

        /// <summary>
        ///     Gets or sets the club processed.
        /// </summary>
        /// <value>The club processed.</value>
        public int? ClubProcessed { get; set; }

        /// <summary>
        ///     Gets or sets the shot device number.
        /// </summary>
        /// <value>The shot device number.</value>
        public int? ShotDeviceNumber { get; set; }

        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the shot identifier.
        /// </summary>
        /// <value>The shot identifier.</value>
        public int? ShotId { get; set; }

        /// <summary>
        ///     Gets or sets the unique identifier of the shot.
        /// </summary>
        /// <value>The unique identifier of the shot.</value>
        public System.Guid? ShotGuid { get; set; }

        /// <summary>
        ///     Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public int? UserId { get; set; }

        /// <summary>
        ///     Gets or sets the created.
        /// </summary>
        /// <value>The created.</value>
        public long? Created { get; set; }
        
        /// <summary>
        ///     Gets or sets the club type identifier.
        /// </summary>
        /// <value>The club type identifier.</value>
        public long? ClubTypeId { get; set; }
        
        /// <summary>
        ///     Gets or sets the name of the club.
        /// </summary>
        /// <value>The name of the club.</value>
        public string ClubName { get; set; }

        /// <summary>
        ///     Gets or sets the type of the shot.
        /// </summary>
        /// <value>The type of the shot.</value>
        public string ShotType { get; set; }

        /// <summary>
        ///     Gets or sets the ball data json.
        /// </summary>
        /// <value>The ball data json.</value>
        public string BallDataJson { get; set; }

        /// <summary>
        ///     Gets or sets the club data json.
        /// </summary>
        /// <value>The club data json.</value>
        public string ClubDataJson { get; set; }

        /// <summary>
        ///     Gets or sets the putt ball data json.
        /// </summary>
        /// <value>The putt ball data json.</value>
        public string PuttBallDataJson { get; set; }

        /// <summary>
        ///     Gets or sets the skills challenge data json.
        /// </summary>
        /// <value>The skills challenge data json.</value>
        public string SkillsChallengeDataJson { get; set; }

        /// <summary>
        ///     Gets or sets the shot number.
        /// </summary>
        /// <value>The shot number.</value>
        public int? ShotNumber { get; set; }

        /// <summary>
        ///     Gets or sets the shot identifier from device.
        /// </summary>
        /// <value>The shot identifier from device.</value>
        public int? ShotIdFromDevice { get; set; }

        /// <summary>
        ///     Gets or sets the caller application.
        /// </summary>
        /// <value>The caller application.</value>
        public string CallerApplication { get; set; }

        /// <summary>
        ///     Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment { get; set; }

        /// <summary>
        ///     Gets or sets the ignored.
        /// </summary>
        /// <value>The ignored flag.</value>
        public bool? Ignored { get; set; }

        /// <summary>
        ///     Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public long? DeviceId { get; set; }

        /// <summary>
        ///     Gets or sets the ball type identifier.
        /// </summary>
        /// <value>The ball type identifier.</value>
        public long? BallTypeId { get; set; }
        
        /// <summary>
        ///     Gets or sets the name of the ball.
        /// </summary>
        /// <value>The name of the ball.</value>
        public string BallName { get; set; }

        /// <summary>
        ///     Gets or sets the ball speed ms.
        /// </summary>
        /// <value>The ball speed ms.</value>
        public double? BallSpeedMs { get; set; }

        /// <summary>
        ///     Gets or sets the azimuth degrees.
        /// </summary>
        /// <value>The azimuth degrees.</value>
        public double? AzimuthDeg { get; set; }

        /// <summary>
        ///     Gets or sets the elevation degrees.
        /// </summary>
        /// <value>The elevation degrees.</value>
        public double? ElevationDeg { get; set; }

        /// <summary>
        ///     Gets or sets the back spin rpm.
        /// </summary>
        /// <value>The back spin rpm.</value>
        public double? BackSpinRpm { get; set; }

        /// <summary>
        ///     Gets or sets the side spin rpm.
        /// </summary>
        /// <value>The side spin rpm.</value>
        public double? SideSpinRpm { get; set; }

        /// <summary>
        ///     Gets or sets the total spin rpm.
        /// </summary>
        /// <value>The total spin rpm.</value>
        public double? TotalSpinRpm { get; set; }

        /// <summary>
        ///     Gets or sets the flight carry distance m.
        /// </summary>
        /// <value>The flight carry distance m.</value>
        public double? FlightCarryDistanceM { get; set; }

        /// <summary>
        ///     Gets or sets the flight total distance m.
        /// </summary>
        /// <value>The flight total distance m.</value>
        public double? FlightTotalDistanceM { get; set; }

        /// <summary>
        ///     Gets or sets the flight offline distance m.
        /// </summary>
        /// <value>The flight offline distance m.</value>
        public double? FlightOfflineDistanceM { get; set; }

        /// <summary>
        ///     Gets or sets the flight max height m.
        /// </summary>
        /// <value>The flight max height m.</value>
        public double? FlightMaxHeightM { get; set; }

        /// <summary>
        ///     Gets or sets the flight descent angle degrees.
        /// </summary>
        /// <value>The flight descent angle degrees.</value>
        public double? FlightDescentAngleDeg { get; set; }

        /// <summary>
        ///     Gets or sets the SDK validation token.
        /// </summary>
        /// <value>The SDK validation token.</value>
        public Guid? SdkValidationToken { get; set; }

        /// <summary>
        ///     Gets or sets the shot source identifier.
        /// </summary>
        /// <value>The shot source identifier.</value>
        public long? ShotSourceId { get; set; }
        
        /// <summary>
        ///     Gets or sets the shot direction degrees.
        /// </summary>
        /// <value>The shot direction degrees.</value>
        public double? ShotDirectionDeg { get; set; }
    }
}
