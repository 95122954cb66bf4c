/*
 * Holds a single shot id string, set at construction and changeable afterwards.
 */
namespace SelmeDex
{
    public class DeleteBallRequest
    {
        public string ShotID { get; set; }

        public DeleteBallRequest(string shotGuid)
        {
            this.ShotID = shotGuid;
        }
    }
}
