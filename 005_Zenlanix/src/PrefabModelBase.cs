/*
 * Settings for loading one pop-up: the prefab name, looked up under a Prefabs folder, its target
 * canvas, its overlay and stacking choices, and an optional sorting layer.
 */
using System.IO;

public class PrefabModelBase
{
    public string CustomSortingLayer { get; private set; }

    public string Prefab;
    public string CanvasId = "UiCanvas";
    public bool FadeView;
    public bool ShowOverlay;
    public bool UnloadCurrentPopup = true;

    public bool AddToViewStack = true;

    public void SetCustomSortingLayer(string sortingLayer)
    {
        CustomSortingLayer = sortingLayer;
    }

    public string PrefabPath => Path.Combine("Prefabs", Prefab);
}
