/// <summary>
/// Sets the prefab path to the add-device popup prefab and sets AddToViewStack to false.
/// </summary>
public class AddDevicePopupModel : PrefabModelBase
{
    public AddDevicePopupModel()
    {
        Prefab = "AddDevicePopup/AddDevicePopupPrefab";
        AddToViewStack = false;
    }
}
