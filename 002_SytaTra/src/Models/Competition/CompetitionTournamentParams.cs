using System;
using System.Collections.Generic;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the tournament params to pass to the competition create endpoint.
  /// </summary>
  public class CompetitionTournamentParams
  {
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
    /// <summary>
    /// Gets or sets the green speed.
    /// </summary>
    /// <value>The green speed.</value>
    public string GreenSpeed { get; set; }
    /// <summary>
    /// Gets or sets the green bounce.
    /// </summary>
    /// <value>The green bounce.</value>
    public string GreenBounce { get; set; }
    /// <summary>
    /// Gets or sets the time of day.
    /// </summary>
    /// <value>The time of day.</value>
    public string TimeOfDay { get; set; }
    /// <summary>
    /// Gets or sets the fringe bounce.
    /// </summary>
    /// <value>The fringe bounce.</value>
    public string FringeBounce { get; set; }
    /// <summary>
    /// Gets or sets the wind direction.
    /// </summary>
    /// <value>The wind direction.</value>
    public string WindDirection { get; set; }
    /// <summary>
    /// Gets or sets the wind speed.
    /// </summary>
    /// <value>The wind speed.</value>
    public string WindSpeed { get; set; }
    /// <summary>
    /// Gets or sets the pin difficulty.
    /// </summary>
    /// <value>The pin difficulty.</value>
    public string PinDifficulty { get; set; }
    /// <summary>
    /// Gets or sets the name of the tee.
    /// </summary>
    /// <value>The name of the tee.</value>
    public string TeeName { get; set; }
    /// <summary>
    /// Gets or sets the course unique identifier.
    /// </summary>
    /// <value>The course unique identifier.</value>
    public Guid CourseGuid { get; set; }
    /// <summary>
    /// Gets or sets the attempt limit.
    /// </summary>
    /// <value>The attempt limit.</value>
    public int AttemptLimit { get; set; }
    /// <summary>
    /// Gets or sets the course holes.
    /// </summary>
    /// <value>The course holes.</value>
    public List<bool> CourseHoles { get; set; }
    /// <summary>
    /// Gets or sets the putting mode.
    /// </summary>
    /// <value>The putting mode.</value>
    public string PuttingMode { get; set; }
    /// <summary>
    /// Gets or sets the gimme distance.
    /// </summary>
    /// <value>The gimme distance.</value>
    public double GimmeDistance { get; set; }
    /// <summary>
    /// Gets or sets the lie penalty.
    /// </summary>
    /// <value>The lie penalty.</value>
    public string LiePenalty { get; set; }
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title { get; set; }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating if a course license is required.
    /// </summary>
    /// <value><c>true</c> if [require course license]; otherwise, <c>false</c>.</value>
    public bool RequireCourseLicense { get; set; } = false;
    /// <summary>
    /// Gets or sets the type of the contest.
    /// </summary>
    /// <value>The type of the contest.</value>
    public string ContestType { get; set; }
    /// <summary>
    /// Gets or sets the corporate application code.
    /// </summary>
    /// <value>The corporate application code.</value>
    public string CorporateApplicationCode { get; set; }
    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    /// <value>The start date.</value>
    public string StartDate { get; set; }
    /// <summary>
    /// Gets or sets the start time.
    /// </summary>
    /// <value>The start time.</value>
    public string StartTime { get; set; }
    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    /// <value>The end date.</value>
    public string EndDate { get; set; }
    /// <summary>
    /// Gets or sets the end time.
    /// </summary>
    /// <value>The end time.</value>
    public string EndTime { get; set; }
    /// <summary>
    /// Gets or sets the base64 image of the competition.
    /// </summary>
    /// <value>The base64 image.</value>
    public string Base64Image { get; set; } = null;
    /// <summary>
    /// Gets or sets the name of the image file.
    /// </summary>
    /// <value>The name of the image file.</value>
    public string ImageFileName { get; set; } = null;
}
}
