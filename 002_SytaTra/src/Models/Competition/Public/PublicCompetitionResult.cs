/*
 * A public competition's titles, description, codes, game and leaderboard types, date range,
 * creator and software version, with nested settings and league, image list and thumbnail fields.
 */
using System;
using System.Collections.Generic;

namespace SytaTra.Models.Competition.Public;

public class PublicCompetitionResult
{
    public Guid Guid { get; set; }
    public string Title { get; set; }
    public string Subtitle { get; set; }
    public string Description { get; set; }
    public string ApplicationCode { get; set; }
    public string JoinCode { get; set; }
    public string GameType { get; set; }
    public string LeaderboardType { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Attempt, shot and token limits and the participant count are nullable, so a competition may
    /// leave any of them unset.
    /// </summary>
    public int? AttemptLimit { get; set; }
    public int? ShotsPerToken { get; set; }
    public int? TokensPerEntry { get; set; }
    public int? Participants { get; set; }
    public bool AlwaysAllowCourse { get; set; }
    public bool IsPublic { get; set; }
    public float? BestScore { get; set; }
    public string ScoreUnits { get; set; }
    /// <summary>
    /// The creation date is text here, unlike the DateTime start and end dates.
    /// </summary>
    public string CreatedDate { get; set; }
    public string CreatedBy { get; set; }
    public string SoftwareVersion { get; set; }
    public SettingsCompetitionModel Settings { get; set; }
    public LeagueCompetitionModel League { get; set; }
    public List<string> Images { get; set; }
    public string ThumbnailBytes { get; set; }
    public string Thumbnail { get; set; }
}
