/*
 * Mirrors the UI state of one panel copy onto another. Input text, toggles and scrollbars are
 * copied at once, dropdowns at the end of the frame, and buttons are linked so that a click on one
 * copy clicks its partner. A copy calls TriggerOnUnsynchronized when its state changes, and the
 * mediator then calls Synchronize on every other copy with that copy as the source. The lists are
 * matched by index, so every copy must list its controls in the same order and count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows
{
	public class SyncComponent : MonoBehaviour, ISynchronizable
	{
		[SerializeField]
		private List<TMP_InputField> inputFields = new List<TMP_InputField>();
		[SerializeField]
		private List<Toggle> toggles = new List<Toggle>();
		[SerializeField]
		private List<SyncDropdownComponent> dropdowns = new List<SyncDropdownComponent>();
		[SerializeField]
		private List<Scrollbar> scrollbars = new List<Scrollbar>();
		[SerializeField]
		private List<Button> buttons = new List<Button>();

		public Action<ISynchronizable> OnUnsynchronized { get; set; }
		public GameObject GetGameObject => gameObject;
		
		public void TriggerOnUnsynchronized()
		{
			OnUnsynchronized?.Invoke(this);
		}

		public void AddToggle(Toggle toggle)
		{
			toggles.Add(toggle);
		}

		public void AddButton(Button button)
		{
			buttons.Add(button);
		}

		/// <summary>
		/// Set in Start, so the first Synchronize after Start links the buttons; later calls skip
		/// that, so listeners are not added twice.
		/// </summary>
		private bool initializing;
		public void Start()
		{
			initializing = true;
		}
	
		public void Synchronize(ISynchronizable synchronizable)
		{
			SyncComponent syncComponent = synchronizable.GetGameObject.GetComponent<SyncComponent>();
			for (int i = 0; i < inputFields.Count; i++)
			{
				inputFields[i].text = syncComponent.inputFields[i].text;
			}

			for (int i = 0; i < toggles.Count; i++)
			{
				toggles[i].isOn = syncComponent.toggles[i].isOn;
			}

			for (int i = 0; i < scrollbars.Count; i++)
			{
				scrollbars[i].value = syncComponent.scrollbars[i].value;
			}
			
			if (initializing)
			{
				SynchronizeButtons(buttons, syncComponent.buttons);
				initializing = false;
			}

			StartCoroutine(DelayedDropdownSync(syncComponent));
		}
		
		/// <summary>
		/// Static, so all copies share it; it records which button forwarded a click last, so the
		/// partner does not send the same click back.
		/// </summary>
		private static object lastEventReceiver;

		private IEnumerator DelayedDropdownSync(SyncComponent syncWith)
		{
			// Dropdown state is read at frame end, after the source's changes for this frame have
			// been made.
			yield return new WaitForEndOfFrame();
			for (int i = 0; i < dropdowns.Count; i++)
			{
				if (syncWith.dropdowns[i].IsExpanded)
				{
					dropdowns[i].Show();
				}
				if (!syncWith.dropdowns[i].IsExpanded && dropdowns[i].IsExpanded)
				{
					dropdowns[i].Hide();
				}
				dropdowns[i].value = syncWith.dropdowns[i].value; 
			}
		}
		
		private void SynchronizeButtons(List<Button> theseButtons, List<Button> thoseButtons)
		{
			for (int i = 0; i < theseButtons.Count; i++)
			{
				Button thisButton = theseButtons[i];
				Button otherButton = thoseButtons[i];
				SynchronizeButton(thisButton, otherButton);
			}
		}

		private void SynchronizeButton(Button thisButton,  Button otherButton)
		{
			thisButton.onClick.AddListener(() =>
			{
				// Trace: a click on A sets the field to A and invokes B; B's listener sees that A
				// is its partner, clears the field and stops, so the click crosses once.
				if (lastEventReceiver is Button && (Button)lastEventReceiver == otherButton)
				{
					lastEventReceiver = null;
					return;
				}

				lastEventReceiver = thisButton;
				otherButton.onClick.Invoke();
			});
		}
	}
}
