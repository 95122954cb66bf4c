/*
 * A leaderboard's total par, its score units and its list of ranked entries.
 */
using System.Collections.Generic;

namespace SytaTra.Models.Competition.Leaderboard;

public class CompetitionLeaderboardResults
{
    public int TotalPar { get; set; }
    public string ScoreUnits { get; set; }
    public List<EntryCompetitionModel> Entries { get; set; }
}
