/// <summary>
/// Sets the prefab path to the add-device setup prefab and sets AddToViewStack to false.
/// </summary>
public class AddDeviceSetupModel : PrefabModelBase
{
    public AddDeviceSetupModel()
    {
        Prefab = "AddDeviceSetup/AddDeviceSetupPrefab";
        AddToViewStack = false;
    }
}
