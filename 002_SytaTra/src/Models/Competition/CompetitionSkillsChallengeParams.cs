using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the Skills Challenge params to pass to the competition create endpoint.
  /// </summary>
  public class CompetitionSkillsChallengeParams
  {
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
    /// <summary>
    /// Gets or sets the skills challenge template.
    /// </summary>
    /// <value>The skills challenge template.</value>
    public string SkillsChallengeTemplate { get; set; }
    /// <summary>
    /// Gets or sets the competition unique identifier.
    /// </summary>
    /// <value>The competition unique identifier.</value>
    public Guid CompetitionGuid { get; set; } = Guid.Empty;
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
