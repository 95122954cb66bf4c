/// <summary>
/// Sets the prefab path to the data tiles grid prefab and sets AddToViewStack to false.
/// </summary>
public class BottomDataTilesModel : PrefabModelBase
{
    public BottomDataTilesModel()
    {
        Prefab = "BottomDataTiles/DataTilesGrid";
        AddToViewStack = false;
    }
}
