using System;
using System.Linq;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the result from a create competition call.
  /// </summary>
  public class CreateCompetitionResult
  {
    /// <summary>
    /// Gets or sets the GUID of the competition.
    /// </summary>
    /// <value>The competition unique identifier.</value>
    public Guid CompetitionGuid { get; set; }
  }
}
