/*
 * League and season identifiers, kept as strings rather than GUID values.
 */
namespace SytaTra.Models.Competition.Public;

public class LeagueCompetitionModel
{
    public string LeagueGuid { get; set; }
    public string SeasonGuid { get; set; }
}
