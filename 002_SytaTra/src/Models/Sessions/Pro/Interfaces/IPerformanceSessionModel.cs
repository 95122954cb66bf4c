/*
 * Adds performance-session fields to the shared session contract. Id is the only non-nullable
 * number, and ShotGroups holds ShotGroupModel items.
 */
using System.Collections.Generic;

namespace SytaTra.Models.Sessions.Pro.Interfaces
{
    public interface IPerformanceSessionModel : ISessionModel
    {
        int Id { get; set; }

        int? SessionId { get; set; }

        int? NeedToUpload { get; set; }

        int? PlayerForeignKey { get; set; }

        string PlayerId { get; set; }

        IEnumerable<ShotGroupModel> ShotGroups { get; set; }

        int? Starred { get; set; }
    }
}
