// One row of the session history query (SelmeDex.GetSessionsForHistorySessionAsync),
// which the app merges per session Id into its HistorySession list.
namespace Sessions.sessions.AdditionalModel
{
    public class HistorySessionData
    {
        public int Id { get; set; }
        public long Created { get; set; }
        public int ShotCount { get; set; }
        public int PlayerId { get; set; }
        public string PlayerName { get; set; }
        public bool Starred { get; set; }
        public string TagsJson { get; set; }
        public string ClubName { get; set; }
    }
}
