/*
 * Result wrapper carrying one string ShotId, null until it is set.
 */
namespace SytaTra.Models.Shots
{
    public class LongestDriveResult
    {
        public string ShotId { get; set; }
    }
}
