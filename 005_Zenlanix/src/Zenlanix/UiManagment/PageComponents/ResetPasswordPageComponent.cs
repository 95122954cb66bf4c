/*
 * Password-reset dialog with two views: an email entry panel and a panel shown after the email has
 * been sent. Button listeners and the OnResetPasswordEvent handler are attached in OnEnable and
 * removed in OnDisable. The email is validated locally before ResetPasswordPage is asked to send,
 * and the int result from the event selects either the sent view or an error message.
 */
using Zenlanix.Components.UI;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents 
{
	public class ResetPasswordPageComponent : MonoBehaviour, IPageComponent
	{
		[SerializeField] private TMP_InputField _emailInput;
		[SerializeField] private Button _resetPasswordButton;
		[SerializeField] private Button _backButton;
		[SerializeField] private Button _resendEmailButton;
		[SerializeField] private Button _returnButton;
		[SerializeField] private TMP_Text _errorText;
		[SerializeField] private GameObject _sendPanel;
		[SerializeField] private GameObject _alreadySentPanel;
		[SerializeField] private InputFieldWithStates _inputFieldWithStates;
		[SerializeField] private GameObject _emailSentGameObject;

		/// <summary>
		/// The message texts are passed through LanguageProcessor.GetString before display.
		/// </summary>
		private const string ProvideEmail = "Please provide an email id.";
		private const string IncorrectFormat = "Uh oh! The email you have entered is not in the correct format.";
		private const string UnableToSend = "Uh oh! Unable to send email to the specified address.";
		private const string AnotherEmail = "Uh oh! Unable to send an email to the specified address. Please try another email.";
		private IUiManager _uiManager;
		
		[Inject]
		private void Constructor(IUiManager uiManager)
		{
			_uiManager = uiManager;
		}
		
		private void OnEnable()
		{
			// Each enable also resets the dialog to the entry view.
			ExtensionMethods.HandleNullChecks(_emailInput, _resetPasswordButton, _backButton, _resendEmailButton, _returnButton, 
 				_resendEmailButton, _returnButton, _errorText, _sendPanel, _alreadySentPanel, _inputFieldWithStates, _emailSentGameObject);
 			
			EventManager.Instance.GetEvent<OnResetPasswordEvent>().intEvent += EmailSent;
			_resetPasswordButton.onClick.AddListener(OnClickResetHandler);
			_backButton.onClick.AddListener(OnClickCancelHandler);
			_resendEmailButton.onClick.AddListener(OnResendEmailClickHandler);
			_returnButton.onClick.AddListener(OnClickCancelHandler);
			SetCurrentView(ViewNumber.SendPanel);
		}
		
		private void OnDisable()
		{
			EventManager.Instance.GetEvent<OnResetPasswordEvent>().intEvent -= EmailSent;
			_resetPasswordButton.onClick.RemoveListener(OnClickResetHandler);
			_backButton.onClick.RemoveListener(OnClickCancelHandler);
			_resendEmailButton.onClick.RemoveListener(OnResendEmailClickHandler);
			_returnButton.onClick.RemoveListener(OnClickCancelHandler);
			
		}

		/// <summary>
		/// Also hides the confirmation object on every view change, so it only appears after
		/// ShowEmailSent runs.
		/// </summary>
		private void SetCurrentView(ViewNumber viewNumber)
		{
			_sendPanel.SetActive(viewNumber == ViewNumber.SendPanel);
			_alreadySentPanel.SetActive(viewNumber == ViewNumber.AfterSendPanel);
			
			_emailSentGameObject.SetActive(false);
		}

		public enum MessageType
		{
			EmailSent,
			NoConnection,
			UserNotFound
		}

		public enum ViewNumber
		{
			SendPanel,
			AfterSendPanel
		}

		/// <summary>
		/// Receives the send result as an int and casts it to MessageType. UserNotFound, and any
		/// int outside the enum, falls to the default branch and shows the "try another email"
		/// message.
		/// </summary>
		private void EmailSent(int messageTypeInt)
		{
			var messageType = (MessageType)messageTypeInt;
			switch (messageType)
			{
				case MessageType.EmailSent:
					SetCurrentView(ViewNumber.AfterSendPanel);
					break;
				case MessageType.NoConnection:
					_inputFieldWithStates.SetState(InputFieldWithStates.InputFieldState.Error);
					_errorText.text = LanguageProcessor.GetString(UnableToSend);
					break;
				default:
					_inputFieldWithStates.SetState(InputFieldWithStates.InputFieldState.Error);
					_errorText.text = LanguageProcessor.GetString(AnotherEmail);
					break;
			}
		}
        
		/// <summary>
		/// Any exception from MailAddress, such as on malformed input, counts as invalid.
		/// </summary>
		private bool ValidateMailString(string email)
		{
			try
			{
				var testEmailAddress = new System.Net.Mail.MailAddress(email);

				// Check if the parsed email address equals the input string. The .NET 6.0 version of the constructor
				// is more permissive, so we need to ensure that a simple string like this "asdfasdf" is not considered a valid email
				if (testEmailAddress.Address == email)
				{
					string[] host = email.Split('@');
					if (host[1].Contains(".") && host[1].Split('.')[1].Length > 0)
						return true;
				}
            
				return false;
			}
			catch
			{
				return false;
			}
		}

		private void ShowEmailSent()
		{
			_emailSentGameObject.SetActive(true);
		}

		private void ResetPopup()
		{
			_inputFieldWithStates.SetState(InputFieldWithStates.InputFieldState.Active);
			SetCurrentView(ViewNumber.SendPanel);
		}

		/// <summary>
		/// Both the back button and the return button use this handler. While LicensingPage is
		/// active, it logs out before destroying this page.
		/// </summary>
		private void OnClickCancelHandler()
		{
			if (_uiManager.CheckActive<LicensingPage>())
			{
				EventManager.Instance.GetEvent<OnLogoutEvent>().Invoke();
			}
			_uiManager.DestroyPage<ResetPasswordPage>();
		}

		private void OnClickResetHandler()
		{
			// Only an exactly empty string gets the "provide an email" message. Whitespace goes on
			// to format validation.
			if (_emailInput.text == string.Empty)
			{
				_inputFieldWithStates.SetState(InputFieldWithStates.InputFieldState.Error);
				_errorText.text = LanguageProcessor.GetString(ProvideEmail);
			}

			else if (ValidateMailString(_emailInput.text))
			{
				_uiManager.GetElement<ResetPasswordPage>().SendResetPassword(_emailInput.text);
			}

			else
			{
				_inputFieldWithStates.SetState(InputFieldWithStates.InputFieldState.Error);
				_errorText.text = LanguageProcessor.GetString(IncorrectFormat);
			}
		}

		/// <summary>
		/// Resends the current input text without the checks in OnClickResetHandler. It passes
		/// ShowEmailSent and ResetPopup to SendResetPassword as callbacks.
		/// </summary>
		private void OnResendEmailClickHandler()
		{
			_uiManager.GetElement<ResetPasswordPage>()
					  .SendResetPassword(_emailInput.text, ShowEmailSent, ResetPopup);
		}

		public GameObject GetPage()
		{
			return gameObject;
		}
	}
}
