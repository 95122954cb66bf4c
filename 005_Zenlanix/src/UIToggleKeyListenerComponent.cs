/*
 * Sets a Toggle when one chosen key is released: it turns the toggle off if toggleOff is set,
 * otherwise on, and claims the key for that frame. Key down is never handled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleKeyListenerComponent : UIKeyListenerComponent
{

    [SerializeField] private KeyCode keyToListenTo;

    [SerializeField] private bool toggleOff;
    private Toggle toggle;

    private void Awake()
    {
        // The Toggle must be on the same GameObject; without it, key presses are ignored.
        toggle = GetComponent<Toggle>();
    }

    protected override void StartCalled()
    {
        //Don't do anything
    }

    protected override void OnDisableCalled()
    {
        //Don't do anything
    }

    protected override void OnEnableCalled()
    {
        //Don't do anything
    }

    protected override bool OnKeyDown(KeyCode keyCode)
    {
        return false;
    }

    /// <summary>
    /// Returns true only for the chosen key with a toggle present, which makes the base mark the
    /// key-up as caught.
    /// </summary>
    protected override bool OnKeyUp(KeyCode keyCode)
    {
        if (keyCode == keyToListenTo && toggle != null)
        {
            if (toggleOff)
            {
                toggle.isOn = false;
            }
            else
            {
                toggle.isOn = true;
            }
            return true;
        }
        return false;
    }
    
}
