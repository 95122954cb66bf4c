// ReSharper disable once CheckNamespace

public class MainMenuModel : PrefabModelBase
{
    /// <summary>
    /// The main menu prefab is not added to the view stack.
    /// </summary>
    public MainMenuModel()
    {
        Prefab = "MainMenu/MainMenuPrefab";
        AddToViewStack = false;
    }
}
