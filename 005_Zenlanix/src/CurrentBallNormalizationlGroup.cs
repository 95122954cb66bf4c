/// <summary>
/// Ball normalization groups. None is 0, so it is the default value.
/// </summary>
public enum CurrentBallNormalizationlGroup
{
    None,
    PremiumRange,
    LimitedFlight,
    Range
}
