/*
 * Query for public competitions filtered by game type, application type and code and a begin date,
 * with flags for expired competitions, competition images and a cached leaderboard.
 */
using System;

namespace SytaTra.Models.Competition.Public;

public class PublicCompetitionParams
{
    public Guid AuthorizationToken { get; set; }
    public string GameType { get; set; }
    public string ApplicationType { get; set; }
    public string ApplicationCode { get; set; }
    public bool GetExpiredCompetitions { get; set; }
    public bool LoadCompetitionImages { get; set; }
    public DateTime BeginDate { get; set; }
    public bool UseCachedLeaderBoard { get; set; }
}
