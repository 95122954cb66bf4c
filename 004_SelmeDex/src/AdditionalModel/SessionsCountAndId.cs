// One row of SelmeDex.GetAllPlayersSessionCountAsync, a player's ID and
// how many sessions it has.
namespace SelmeDex
{
    public class SessionsCountAndId
    {
        public int PlayerId { get; set; }
        public int Count { get; set; }
    }
}
