namespace Data.PerformanceFitting
{
    /// <summary>
    /// Names the five heatmap regions: the four corners plus the middle.
    /// </summary>
    public enum HeatmapQuadrant
    {
        BottomLeft,
        BottomRight,
        Middle,
        TopLeft,
        TopRight
    }
}
