using System;
using System.Linq;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the results from the Start Session Compete call.
  /// </summary>
  public class StartSessionCompeteResult
  {
    /// <summary>
    /// Gets or sets the session unique identifier.
    /// </summary>
    /// <value>The session unique identifier.</value>
    public Guid SessionGuid { get; set; }
  }
}
