/*
 * Shows a themed confirmation popup. OpenPopup activates it, picks black or white text depending
 * on whether the white theme is active, binds a one-shot confirm action, and shows the cancel
 * button only when asked.
 */
using Zenlanix.ColorChangeSystem.ColorThemes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Components
{
	public class PopupComponent : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text popupText;
		[SerializeField]
		private TMP_Text buttonText;
		[SerializeField]
		private Button confirmButton;
		[SerializeField]
		private Button cancelButton;

		//add event listeners
		public void OpenPopup(string description, string button, UnityEngine.Events.UnityAction onConfirm, bool useCancelButton) {
			gameObject.SetActive(true); 
	 
			bool isWhiteColorTheme = ServiceLocator.Instance.ColorChangeController.CheckTheme<WhiteColorTheme>();
			popupText.color = isWhiteColorTheme ? Color.black : Color.white;
	 		buttonText.color = isWhiteColorTheme ? Color.white : Color.black;

			popupText.text = description;
			buttonText.text = button;
			
			// Listeners from earlier opens are cleared here, so only the latest onConfirm
			// runs on the next confirm.
			confirmButton.onClick.RemoveAllListeners();
			confirmButton.onClick.AddListener(() =>
			{
				// The popup hides before onConfirm runs. Afterwards every confirm listener is
				// cleared, so the button does nothing until the next OpenPopup.
				gameObject.SetActive(false);
				onConfirm();
				confirmButton.onClick.RemoveAllListeners();
			});

			cancelButton.GetComponent<Image>().color = isWhiteColorTheme ? Color.black : Color.white;
			cancelButton.GetComponentInChildren<TMP_Text>().color = isWhiteColorTheme ? Color.black : Color.white;
			// No cancel listener is set here; only the cancel button's colors and visibility
			// change.
			cancelButton.gameObject.SetActive(useCancelButton);
	 
		}
	}
}
