/*
 * Play conditions for a competition: an integer time of day, and float values for temperature,
 * altitude, rain, sky, fog, ground, wind speed and direction, and green speed, bounce and fringe.
 */
namespace SytaTra.Models.Competition.Public;

public class ConditionsCompetitionModel
{
    public int TimeOfDay { get; set; }
    public float Temperature { get; set; }
    public float Altitude { get; set; }
    public float Rain { get; set; }
    public float Sky { get; set; }
    public float Fog { get; set; }
    public float Ground { get; set; }
    public float WindSpeed { get; set; }
    public float WindDirection { get; set; }
    public float GreenSpeed { get; set; }
    public float GreenBounce { get; set; }
    public float GreenFringe { get; set; }
}
