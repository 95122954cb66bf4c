/*
 * Result wrapper with one string ShotId, which stays null until assigned.
 */
namespace SytaTra.Models.Shots
{
    public class ClosestToThePinResult
    {
        public string ShotId { get; set; }
    }

}
