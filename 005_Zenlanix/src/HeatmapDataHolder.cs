/*
 * Scene-side holder for the heatmap renderer and the per-club texture array.
 */
using UnityEngine;

public class HeatmapDataHolder : MonoBehaviour
{
    public MeshRenderer mesh;
    public Texture2D[] clubTextures;
}
