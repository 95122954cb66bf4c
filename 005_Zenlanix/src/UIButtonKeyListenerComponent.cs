/*
 * Turns the release of one configured key into a click on the Button on the same object, and
 * ignores key down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonKeyListenerComponent : UIKeyListenerComponent
{
    [SerializeField] private KeyCode keyToListenTo;

    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    protected override void StartCalled() { }

    protected override void OnDisableCalled() { }
    protected override void OnEnableCalled() { }
    protected override bool OnKeyDown(KeyCode keyCode)
    {
        return false;
    }



    protected override bool OnKeyUp(KeyCode keyCode)
    {
        // Returns true only when the click was invoked; a non-interactable button leaves the key
        // unhandled.
        if (keyCode == keyToListenTo && button.interactable)
        {
            button.onClick.Invoke();
            return true;
        }

        return false;
    }
}
