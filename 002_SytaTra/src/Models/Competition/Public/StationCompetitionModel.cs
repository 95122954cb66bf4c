/*
 * One scoring station: a skill type and a target distance in metres, three target diameters in
 * metres each with its own score, and an obstacle flag with the obstacle's type and distance.
 */
namespace SytaTra.Models.Competition.Public;

public class StationCompetitionModel
{
    public int StationNumber { get; set; }
    public string SkillType { get; set; }
    public float TargetDistance_M { get; set; }
    public float CenterDiameter_M { get; set; }
    public float MiddleDiameter_M { get; set; }
    public float OuterDiameter_M { get; set; }
    public int CenterScore { get; set; }
    public int MiddleScore { get; set; }
    public int OuterScore { get; set; }
    public bool Obstacle { get; set; }
    public string ObstacleType { get; set; }
    public float ObstacleDistance { get; set; }
}
