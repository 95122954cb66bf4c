using Zenlanix.EventSystem;
using TMPro;
using UnityEngine;

/// <summary>
/// Attached to a GameObject in order to populate all the Input Fields
/// as children of its parent (or children of itself if its a child
/// of the parent UiWindow.
/// </summary>
public class InputTextKeyboardEventPopulator : MonoBehaviour
{
	public bool PopulateSelection = true;
	public bool PopulateDeselection = true;
	public bool PopulateEndEdit = true;

	// Use this for initialization
	void Awake() 
	{
        // We will grab all input fields from the parent transform by default
		TMP_InputField[] fields = this.transform.parent.GetComponentsInChildren<TMP_InputField>(true);

		for (int i = 0; i < fields.Length; i++) 
		{
			TMP_InputField inputField = fields [i];
			if (PopulateSelection) 
			{
				inputField.onSelect.AddListener (delegate(string a) 
				{
					CallOpen ();
					// Moves the caret to the end so typing from the on-screen keyboard appends.
					inputField.caretPosition = inputField.text.Length;
				});
			}
			if (PopulateDeselection) 
			{
				inputField.onDeselect.AddListener (delegate(string a) 
				{
					CallClose ();
				});
			}
			if (PopulateEndEdit) 
			{
				// Both deselect and end edit close the keyboard, so it may get two close events in
				// a row.
				inputField.onEndEdit.AddListener (delegate(string a) 
				{
					CallClose ();
				});
			}
		}
	}

    /// <summary>
    /// Close the keyboard
    /// </summary>
	public void CallClose()
	{
		EventManager.Instance.Invoke<OnCloseVirtualKeyboardEvent> ();
	}

    /// <summary>
    /// Open the keyboard
    /// </summary>
	public void CallOpen()
	{
		EventManager.Instance.Invoke<OnOpenVirtualKeyboardEvent> ();
	}
}
