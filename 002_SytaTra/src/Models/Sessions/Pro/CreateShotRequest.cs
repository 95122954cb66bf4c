using System;
using SytaTra.Models.Sessions.Pro.Interfaces;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class CreateShotRequest.
    /// </summary>
    /// <seealso cref="PerformanceShotModel" />
    /// <seealso cref="ILiveShotModel" />
    public sealed class CreateShotRequest : PerformanceShotModel
    {
        /// <summary>
        ///     Gets or sets the session unique identifier.
        /// </summary>
        /// <value>The session unique identifier.</value>
        public Guid SessionGuid { get; set; }
    }
}
