namespace Data.PerformanceFitting
{
    /// <summary>
    /// Lists heatmap classifications, from directional long-versus-short patterns to overall good
    /// or bad shots.
    /// </summary>
    public enum HeatmapType
    {
        LeftLongRightShort,
        RightLongLeftShort,
        Balanced,
        BadDistanceControl,
        BadShots,
        GoodShots
    }
}
