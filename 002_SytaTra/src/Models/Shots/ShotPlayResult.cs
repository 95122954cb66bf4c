/*
 * Result wrapper with one string ShotId, null until assigned.
 */
namespace SytaTra.Models.Shots
{
    public class ShotPlayResult
    {
        public string ShotId { get; set; }
    }

}
