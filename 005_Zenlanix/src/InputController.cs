/*
 * Polls each configured key every frame and forwards its down, up and held states through
 * InputActionManager. It also keeps per-frame flags that listeners can set to mark a key's down or
 * up as already handled.
 */
using System.Collections.Generic;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

public class InputController : MonoBehaviour
{
    [SerializeField] private List<KeyCode> keyCodesListenedTo;

    /// <summary>
    /// Keyed only by keyCodesListenedTo, so looking up any other key throws.
    /// </summary>
    private Dictionary<KeyCode, bool> keyCodesDownCaughtThisFrame;
    private Dictionary<KeyCode, bool> keyCodesUpCaughtThisFrame;

    private void Awake()
    {
        keyCodesDownCaughtThisFrame = new Dictionary<KeyCode, bool>();
        keyCodesUpCaughtThisFrame = new Dictionary<KeyCode, bool>();
        foreach (var keyCode in keyCodesListenedTo)
        {
            // Add throws if a key appears twice in the list.
            keyCodesDownCaughtThisFrame.Add(keyCode, false);
            keyCodesUpCaughtThisFrame.Add(keyCode, false);
        }
    }

    private void Update()
    {
        // The flags are cleared before this frame's events fire, so a catch made by a handler
        // stays visible until the next Update.
        ClearKeyCodesCaughtThisFrame();
        foreach (var keyCode in keyCodesListenedTo)
        {
            if (Input.GetKeyDown(keyCode))
            {
                InputActionManager.TriggerOnKeyDown(keyCode);
            }
            else if (Input.GetKeyUp(keyCode))
            {
                InputActionManager.TriggerOnKeyUp(keyCode);
            }

            // Checked separately, so held also fires on the frame the key goes down.
            if (Input.GetKey(keyCode))
            {
                InputActionManager.TriggerOnKeyHeld(keyCode);
            }
        }
    }

    private void ClearKeyCodesCaughtThisFrame()
    {
        foreach (var keyCode in keyCodesListenedTo)
        {
            keyCodesDownCaughtThisFrame[keyCode] = false;
            keyCodesUpCaughtThisFrame[keyCode] = false;
        }
    }

    public bool WasKeyCodeDownCaughtThisFrame(KeyCode keyCode)
    {
        return keyCodesDownCaughtThisFrame[keyCode];
    }

    public void CatchKeyCodeDownThisFrame(KeyCode keyCode)
    {
        if (keyCodesDownCaughtThisFrame[keyCode])
        {
            // Still marks the key; the error only reports the repeated catch.
            Logger.LogError("A keyCode was caught after it had already been caught this frame!");
        }

        keyCodesDownCaughtThisFrame[keyCode] = true;
    }

    public bool WasKeyCodeUpCaughtThisFrame(KeyCode keyCode)
    {
        return keyCodesUpCaughtThisFrame[keyCode];
    }

    public void CatchKeyCodeUpThisFrame(KeyCode keyCode)
    {
        if (keyCodesUpCaughtThisFrame[keyCode])
        {
            Logger.LogError("A keyCode was caught after it had already been caught this frame!");
        }

        keyCodesUpCaughtThisFrame[keyCode] = true;
    }
}
