/*
 * Single integer holding a session count, which reads 0 until it is assigned.
 */
namespace SytaTra.Models.Sessions
{
    public class GetSessionCountResult
    {
        public int SessionCount { get; set; }
    }

}
