/*
 * Holds a single string ShotId, which stays null until assigned.
 */
namespace SytaTra.Models.Shots
{
    public class ShotBallResult
    {
        public string ShotId { get; set; }
    }
}
