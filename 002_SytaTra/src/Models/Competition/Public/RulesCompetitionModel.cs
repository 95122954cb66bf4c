/*
 * Rule settings for a competition.
 */
namespace SytaTra.Models.Competition.Public;

public class RulesCompetitionModel
{
    public string Mulligans { get; set; }
    /// <summary>
    /// Gimmes is nullable but starts at 0 rather than null.
    /// </summary>
    public double? Gimmes { get; set; } = 0;
    public string PuttType { get; set; }
    public string Practice { get; set; }
    public int LiePenalty { get; set; }
    public int PinDifficulty { get; set; }
}
