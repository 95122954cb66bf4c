namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the results of the shot called for the leadboard it is called in.
  /// </summary>
  public class ShotCompetitionModel
  {
    /// <summary>
    /// Gets or sets the shot number.
    /// </summary>
    /// <value>The shot number.</value>
    public int ShotNumber { get; set; } = 0;
    /// <summary>
    /// Gets or sets the distance to pin m.
    /// </summary>
    /// <value>The distance to pin m.</value>
    public double DistanceToPin_M { get; set; }
  }

}
