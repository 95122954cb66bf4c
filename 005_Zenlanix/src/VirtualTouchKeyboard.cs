// The on-screen touch keyboard that KeyboardInterfaceComponent shows, hides and places. The system's keyboard is not on this machine, so this keeps the keyboard's state (shown, placement) only.
using UnityEngine;

/// <summary>
/// One keyboard for the app: InitializeKeyboard makes it the Instance.
/// </summary>
public class VirtualTouchKeyboard
{
    public static VirtualTouchKeyboard Instance { get; private set; }

    public bool IsShown { get; private set; }

    public Rect ScreenRect { get; private set; }

    public void InitializeKeyboard()
    {
        Instance = this;
        IsShown = false;
    }

    public void ShowKeyboard()
    {
        IsShown = true;
    }

    public void HideKeyboard()
    {
        IsShown = false;
    }

    /// <summary>
    /// Position in screen pixels and size of the keyboard.
    /// </summary>
    public void RepositionOnScreenKeyboard(Rect rect)
    {
        ScreenRect = rect;
    }
}
