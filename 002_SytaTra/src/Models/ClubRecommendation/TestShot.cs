/*
 * One test shot tied to a clubhead id and a strike position, carrying optional ball, club and
 * flight measurements; each group opens with a string naming its measurement source. Every numeric
 * value is nullable, so a shot can lack any single measurement.
 */
namespace SytaTra.Models.ClubRecommendation;

public sealed class TestShot
{
    public string ClubHeadId { get; set; }
    public StrikePositionType StrikePosition { get; set; }
    public string BallMeasurementSource { get; set; }
    /// <summary>
    /// Name suffixes give units: mps for metres per second, deg for degrees, rpm, degps for degrees
    /// per second, mm and m.
    /// </summary>
    public double? BallSpeed_mps { get; set; }
    public double? Azimuth_deg { get; set; }
    public double? LaunchAngle_deg { get; set; }
    public double? TotalSpin_rpm { get; set; }
    public double? SpinAxis_deg { get; set; }
    public string ClubMeasurementSource { get; set; }
    public double? ClubSpeed_mps { get; set; }
    public double? Efficiency { get; set; }
    public double? AngleOfAttack_deg { get; set; }
    public double? ClubPath_deg { get; set; }
    public double? FaceToPath_deg { get; set; }
    public double? Lie_deg { get; set; }
    public double? Loft_deg { get; set; }
    public double? ClosureRate_degps { get; set; }
    public double? HorImpact_mm { get; set; }
    public double? VertImpact_mm { get; set; }
    public string FlightMeasurementSource { get; set; }
    public double? CarryDistance_m { get; set; }
    public double? TotalDistance_m { get; set; }
    public double? OfflineDistance_m { get; set; }
    public double? DescentAngle_deg { get; set; }
    public double? PeakHeight_m { get; set; }
}
