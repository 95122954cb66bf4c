/*
 * A ScriptableObject asset holding six inspector-assigned sprite arrays, one per heatmap tendency.
 * GetQuadrantSprite picks the array for a HeatmapType, then indexes into it with the quadrant's
 * integer value.
 */
using Data.PerformanceFitting;
using Zenlanix.Data;
using UnityEngine;

[CreateAssetMenu(fileName = "Heatmap", menuName = "ScriptableObjects/HeatmapSO", order = 1)]
public class HeatmapDataSO : ScriptableObject
{
    [SerializeField]
    private Sprite[] _heatmapLongLeftShortRightSprites;
    [SerializeField]
    private Sprite[] _heatmapLongRightShortLeftSprites;
    [SerializeField]
    private Sprite[] _heatmapBalancedSprites;
    [SerializeField]
    private Sprite[] _heatmapBadDistanceControlSprites;
    [SerializeField]
    private Sprite[] _heatmapBadSprites;
    [SerializeField]
    private Sprite[] _heatmapGoodSprites;

    /// <summary>
    /// A HeatmapType with no matching case returns null.
    /// </summary>
    public Sprite[] GetHeatmapArrayByTendention(HeatmapType heatmapType)
    {
        switch (heatmapType)
        {
            case HeatmapType.LeftLongRightShort:
                return _heatmapLongLeftShortRightSprites;
            case HeatmapType.RightLongLeftShort:
                return _heatmapLongRightShortLeftSprites;
            case HeatmapType.Balanced:
                return _heatmapBalancedSprites;
            case HeatmapType.BadDistanceControl:
                return _heatmapBadDistanceControlSprites;
            case HeatmapType.BadShots:
                return _heatmapBadSprites;
            case HeatmapType.GoodShots:
                return _heatmapGoodSprites;
        }

        return null;
    }

    public Sprite GetQuadrantSprite(HeatmapType heatmapType, HeatmapQuadrant quadrant)
    {
        Sprite[] heatmapArray = GetHeatmapArrayByTendention(heatmapType);

        // The quadrant's enum value is used directly as the index, so each array has to be ordered
        // by HeatmapQuadrant. For example, a quadrant with value 2 returns the third sprite, and a
        // value past the end throws IndexOutOfRangeException.
        return heatmapArray != null ? heatmapArray[(int) quadrant] : null;
    }
}
