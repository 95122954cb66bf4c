/*
 * Base shot contract that the live and performance shot interfaces extend.
 */
namespace SytaTra.Models.Sessions.Pro.Interfaces
{
    public interface IShotModel
    {
        string ClubName { get; set; }

        long? ClubTypeId { get; set; }

        string ShotType { get; set; }
    }
}
