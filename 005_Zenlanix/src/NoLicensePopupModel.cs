// ReSharper disable once CheckNamespace

public class NoLicensePopupModel : PrefabModelBase
{
    /// <summary>
    /// Picks the no-license prefab and clears the base AddToViewStack flag.
    /// </summary>
    public NoLicensePopupModel()
    {
        Prefab = "NoLicense/NoLicensePopupPrefab";
        AddToViewStack = false;
    }
}
