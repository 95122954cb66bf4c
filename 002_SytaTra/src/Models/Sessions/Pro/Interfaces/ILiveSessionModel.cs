/*
 * Extends the shared session contract with nullable live-session fields, so implementers must also
 * provide every ISessionModel member.
 */
using System;

namespace SytaTra.Models.Sessions.Pro.Interfaces
{ 
    public interface ILiveSessionModel : ISessionModel
    {
        long? EventId { get; set; }

        bool? HasLeaderboard { get; set; }

        string ShotHighlight { get; set; }

        string Location { get; set; }

        string GameType { get; set; }

        Guid? ExternalPlayerProfileId { get; set; }
    }
}
