/*
 * Holds the string identifiers for the app's canvases, and offers them as an Odin
 * ValueDropdownList so inspector fields can pick from them. The dropdown is filled from a private
 * array of the same constants, in the array's order.
 */
using System.Collections;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

public static class CanvasIds
{
    public const string None = "None";
    public const string UiCanvas = "UiCanvas";
    public const string PrefabLoader = "PrefabLoader";
    public const string BackgroundBlocker = "BackgroundBlocker";
    public const string ColorPickerPrefab = "ColorPickerPrefab";
    public const string SessionRightMenuPrefab = "SessionRightMenuPrefab";
    public const string DefaultDisplay1 = "DefaultDisplay1";
    public const string ClubsAndTagsSelectionMenu = "ClubsAndTagsSelectionMenu";

    /// <summary>
    /// Builds a fresh list on every read, so changes made to a returned list do not carry over to
    /// the next read.
    /// </summary>
    public static IEnumerable AllCanvasIds
    {
        get
        {
            ValueDropdownList<string> allCanvasIds = new();
            _canvasIds.ForEach(x => allCanvasIds.Add(x));
            return allCanvasIds;
        }
    }

    
    /// <summary>
    /// A new constant must also be added here to show up in the dropdown. Its position in this
    /// array sets its place in the list.
    /// </summary>
    private static string[] _canvasIds = new[]
    {
        None,
        UiCanvas,
        PrefabLoader,
        BackgroundBlocker,
        ColorPickerPrefab,
        SessionRightMenuPrefab,
        DefaultDisplay1,
        ClubsAndTagsSelectionMenu,
    };
}
