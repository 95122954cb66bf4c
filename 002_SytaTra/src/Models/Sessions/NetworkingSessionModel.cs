/*
 * Describes one session with string ids, names and comment, plus nullable DateTime values for when
 * it was created and ended.
 */
using System;

namespace SytaTra.Models.Sessions
{
    public class NetworkingSessionModel
    {
        public string AppModuleID { get; set; }
        public string AppModuleName { get; set; }
        public string Comment { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Ended { get; set; }
        public string Name { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// Held as a string, so it must be parsed before being used as a number.
        /// </summary>
        public string ShotsPlayedCount { get; set; }
    }
}
