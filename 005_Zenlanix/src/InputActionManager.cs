/*
 * A static relay that InputController feeds each frame: the Trigger methods raise key down, up and
 * held events, and do nothing when no handler is subscribed.
 */
using UnityEngine;

public class InputActionManager
{
    public static System.Action<KeyCode> OnKeyDown;
    public static System.Action<KeyCode> OnKeyUp;
    public static System.Action<KeyCode> OnKeyHeld;

    public static void TriggerOnKeyDown(KeyCode keyCode)
    {
        OnKeyDown?.Invoke(keyCode);
    }

    public static void TriggerOnKeyUp(KeyCode keyCode)
    {
        OnKeyUp?.Invoke(keyCode);
    }

    public static void TriggerOnKeyHeld(KeyCode keyCode)
    {
        OnKeyHeld?.Invoke(keyCode);
    }
}
