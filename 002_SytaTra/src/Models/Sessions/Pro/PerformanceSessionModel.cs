using System;
using System.Collections.Generic;
using SytaTra.Models.Sessions.Pro.Interfaces;


namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class PerformanceSessionModel.
    /// </summary>
    /// <seealso cref="IPerformanceSessionModel" />
    /// <seealso cref="ILiveSessionModel" />
    public class PerformanceSessionModel : IPerformanceSessionModel
    {
        /// <summary>
        ///     Gets or sets the player foreign key.
        /// </summary>
        /// <value>The player foreign key.</value>
        public int? PlayerForeignKey { get; set; }

        /// <summary>
        ///     Gets or sets the starred.
        /// </summary>
        /// <value>The starred.</value>
        public int? Starred { get; set; }

        /// <summary>
        ///     Gets or sets the shot count.
        /// </summary>
        /// <value>The shot count.</value>
        public int? ShotCount { get; set; }

        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        public int? SessionId { get; set; }

        /// <summary>
        ///     Gets or sets the session unique identifier.
        /// </summary>
        /// <value>The session unique identifier.</value>
        public Guid? SessionGuid { get; set; }

        /// <summary>
        ///     Gets or sets the player identifier.
        /// </summary>
        /// <value>The player identifier.</value>
        public string PlayerId { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment { get; set; }

        /// <summary>
        ///     Gets or sets the created.
        /// </summary>
        /// <value>The created.</value>
        public DateTime? Created { get; set; }

        /// <summary>
        ///     Gets or sets the ended.
        /// </summary>
        /// <value>The ended.</value>
        public DateTime? Ended { get; set; }

        /// <summary>
        ///     Gets or sets the application module identifier.
        /// </summary>
        /// <value>The application module identifier.</value>
        public Guid? AppModuleId { get; set; }

        /// <summary>
        ///     Gets or sets the need to upload.
        /// </summary>
        /// <value>The need to upload.</value>
        public int? NeedToUpload { get; set; }

        /// <summary>
        ///     Gets or sets the event identifier.
        /// </summary>
        /// <value>The event identifier.</value>
        public long? EventId { get; set; }

        /// <summary>
        ///     Gets or sets the has leaderboard.
        /// </summary>
        /// <value>The has leaderboard.</value>
        public bool? HasLeaderboard { get; set; }

        /// <summary>
        ///     Gets or sets the shot highlight.
        /// </summary>
        /// <value>The shot highlight.</value>
        public string ShotHighlight { get; set; }

        /// <summary>
        ///     Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public string Location { get; set; }

        /// <summary>
        ///     Gets or sets the game type.
        /// </summary>
        /// <value>The game type.</value>
        public string GameType { get; set; }

        /// <summary>
        ///     Gets or sets the external player profile identifier.
        /// </summary>
        /// <value>The external player profile identifier.</value>
        public Guid? ExternalPlayerProfileId { get; set; }


        /// <summary>
        ///     Gets or sets the shot groups.
        /// </summary>
        /// <value>The shot groups.</value>
        public IEnumerable<ShotGroupModel> ShotGroups { get; set; }
    }
}
