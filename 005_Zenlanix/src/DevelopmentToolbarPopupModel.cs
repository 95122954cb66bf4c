using UnityEngine;

/// <summary>
/// Pop up menu for developement tooling 
/// </summary>
public class DevelopmentToolbarPopupModel : PrefabModelBase
{
    /// <summary>
    /// Opens over the current popup without unloading it and stays off the view stack.
    /// </summary>
    public DevelopmentToolbarPopupModel()
    {
        UnloadCurrentPopup = false;
        AddToViewStack = false;
        Prefab = "Tools/DevelopmentToolbarPopup";
    }
}
