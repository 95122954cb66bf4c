using System.Collections.Generic;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class ShotGroupModel.
    /// </summary>
    public class ShotGroupModel
    {
        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the color json.
        /// </summary>
        /// <value>The color json.</value>
        public string ColorJson { get; set; }

        /// <summary>
        ///     Gets or sets the color hexadecimal.
        /// </summary>
        /// <value>The color hexadecimal.</value>
        public string ColorHex { get; set; }

        /// <summary>
        ///     Gets or sets the name of the club.
        /// </summary>
        /// <value>The name of the club.</value>
        public string ClubName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the club type.
        /// </summary>
        /// <value>The name of the club type.</value>
        public string ClubTypeName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the ball.
        /// </summary>
        /// <value>The name of the ball.</value>
        public string BallName { get; set; }

        /// <summary>
        ///     Gets or sets the target mode.
        /// </summary>
        /// <value>The target mode.</value>
        public int? TargetMode { get; set; }

        /// <summary>
        ///     Gets or sets the last distance.
        /// </summary>
        /// <value>The last distance.</value>
        public double? LastDistance { get; set; }

        /// <summary>
        ///     Gets or sets the type of the club.
        /// </summary>
        /// <value>The type of the club.</value>
        public int? ClubType { get; set; }

        /// <summary>
        ///     Gets or sets the club json.
        /// </summary>
        /// <value>The club json.</value>
        public string ClubJson { get; set; }

        /// <summary>
        ///     Gets or sets the type of the ball.
        /// </summary>
        /// <value>The type of the ball.</value>
        public int? BallType { get; set; }

        /// <summary>
        ///     Gets or sets the ball json.
        /// </summary>
        /// <value>The ball json.</value>
        public string BallJson { get; set; }

        /// <summary>
        ///     Gets or sets the session foreign key.
        /// </summary>
        /// <value>The session foreign key.</value>
        public int? SessionForeignKey { get; set; }

        /// <summary>
        ///     Gets or sets the shots target mode.
        /// </summary>
        /// <value>The shots target mode.</value>
        public int? ShotsTargetMode { get; set; }

        /// <summary>
        ///     Gets or sets the is target mode.
        /// </summary>
        /// <value>The is target mode.</value>
        public int? IsTargetMode { get; set; }

        /// <summary>
        ///     Gets or sets the target position.
        /// </summary>
        /// <value>The target position.</value>
        public double? TargetPosition { get; set; }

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
        ///     Gets or sets the total shots target mode.
        /// </summary>
        /// <value>The total shots target mode.</value>
        public int? TotalShotsTargetMode { get; set; }

        /// <summary>
        ///     Gets or sets the carry target mode.
        /// </summary>
        /// <value>The carry target mode.</value>
        public int? CarryTargetMode { get; set; }

        /// <summary>
        ///     Gets or sets the is static target mode.
        /// </summary>
        /// <value>The is static target mode flag.</value>
        public int? IsStaticTargetMode { get; set; }

        /// <summary>
        ///     Gets or sets the target mode radius.
        /// </summary>
        /// <value>The target mode radius.</value>
        public double? TargetModeRadius { get; set; }

        /// <summary>
        ///     Gets or sets the target mode radius percentage.
        /// </summary>
        /// <value>The target mode radius percentage.</value>
        public double? TargetModeRadiusPercentage { get; set; }


        /// <summary>
        ///     Gets or sets the tags.
        /// </summary>
        /// <value>The tags.</value>
        public IEnumerable<ShotGroupTagModel> Tags { get; set; }

        /// <summary>
        ///     Gets or sets the performance shots.
        /// </summary>
        /// <value>The performance shots.</value>
        public IEnumerable<PerformanceShotModel> PerformanceShots { get; set; }
    }
}
