/*
 * Adds performance-shot fields to the shared shot contract. Many are JSON text held in strings,
 * and many are nullable ints.
 */
using System;

namespace SytaTra.Models.Sessions.Pro.Interfaces
{
    public interface IPerformanceShotModel : IShotModel
    {
        string AltimeterDataJson { get; set; }

        string BallDataJson { get; set; }

        string BallJson { get; set; }

        string ClubDataJson { get; set; }

        string ClubJson { get; set; }

        int? ClubProcessed { get; set; }

        /// <summary>
        /// Created is a nullable long here but a nullable DateTime in ISessionModel, so moving
        /// values between the two needs an explicit mapping.
        /// </summary>
        long? Created { get; set; }

        int? Enabled { get; set; }

        string FaceToPathJson { get; set; }

        string GuidJson { get; set; }

        string HasScreenImpactJson { get; set; }

        /// <summary>
        /// Id is the only non-nullable value member in this interface, so an implementation always
        /// holds a number here, zero when never set.
        /// </summary>
        int Id { get; set; }

        string ImpactOffsetJson { get; set; }

        int? IsStatic { get; set; }

        int? ShotId { get; set; }

        string PuttBallDataJson { get; set; }

        double? RandomizedDistance { get; set; }

        double? RandomizedRadius { get; set; }

        int? RightHanded { get; set; }

        int? SessionForeignKey { get; set; }

        int? ShotDeviceNumber { get; set; }

        int? ShotGroupForeignKey { get; set; }

        /// <summary>
        /// ShotGuid, ShotId, ShotIdFromDevice and ShotNumber are separate members, and the contract
        /// does not tie their values to each other.
        /// </summary>
        Guid? ShotGuid { get; set; }

        int? ShotIdFromDevice { get; set; }

        int? ShotNumber { get; set; }

        string SkillsChallengeDataJson { get; set; }

        string SpinAxisDegreesJson { get; set; }

        int? SpinProcessed { get; set; }

        int? TargetHit { get; set; }

        double? TargetHitDistance { get; set; }

        double? TargetMaxDistance { get; set; }

        double? TargetMinDistance { get; set; }

        double? TargetPosition { get; set; }

        double? TargetRadius { get; set; }

        int? UserId { get; set; }

        int? UsesTargetPractice { get; set; }
    }
}
