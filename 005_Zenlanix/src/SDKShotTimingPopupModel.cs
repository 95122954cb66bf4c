#if FSX_TOOLS

// ReSharper disable once CheckNamespace

public class SDKShotTimingPopupModel : PrefabModelBase
{
    public SDKShotTimingPopupModel()
    {
        AddToViewStack = false;
        UnloadCurrentPopup = false;
        Prefab = "Tools/SDKShotTimingPopup";
    }
}

#endif
