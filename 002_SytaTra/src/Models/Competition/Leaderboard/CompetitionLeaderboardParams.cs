/*
 * Leaderboard request for one competition and one user, with result size, result type and whether
 * to include avatars.
 */
using System;

namespace SytaTra.Models.Competition.Leaderboard;

public class CompetitionLeaderboardParams
{
    public long UserID { get; set; }
    public Guid CompetitionGuid { get; set; }
    public int ResultSize { get; set; }
    public string ResultType { get; set; }
    public bool UserAvatars { get; set; }
}
