/*
 * On release of one configured key while the TMP input field has focus, moves selection to the
 * selectable below it; key down is never handled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIInputFieldKeyListenerComponent : UIKeyListenerComponent
{
    [SerializeField] private KeyCode keyToListenTo;

    private TMP_InputField input;

    private void Awake()
    {
        input = GetComponent<TMP_InputField>();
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
        if (keyCode == keyToListenTo && input.isFocused)
        {
            if (input.FindSelectableOnDown())
            {
                input.FindSelectableOnDown().Select();
            }
            
            // Reports the key as handled even when nothing lies below, in which case focus stays
            // in the field.
            return true;
        }

        return false;
    }
}
