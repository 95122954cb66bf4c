/*
 * Course, tee, hole list, rules and conditions for a competition, with a custom-settings flag,
 * station count, shots per station and station definitions, and a hole number and shots per
 * attempt.
 */
using System.Collections.Generic;

namespace SytaTra.Models.Competition.Public;

public class SettingsCompetitionModel
{
    public string CourseName { get; set; }
    public string CourseGuid { get; set; }
    public int CourseVersion { get; set; }
    public string TeeName { get; set; }
    public List<int> Holes { get; set; }
    public RulesCompetitionModel Rules { get; set; }
    public ConditionsCompetitionModel Conditions { get; set; }
    public bool CustomSettings { get; set; }
    public int NumberOfStations { get; set; }
    public int ShotsPerStation { get; set; }
    public List<StationCompetitionModel> Stations { get; set; }
    public int HoleNumber { get; set; }
    public int ShotsPerAttempt { get; set; }
}
