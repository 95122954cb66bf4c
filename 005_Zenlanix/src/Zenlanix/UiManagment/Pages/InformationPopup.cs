/*
 * Shows a modal message with a header, body text and one confirm button, and runs an optional
 * callback when that button is pressed. Initialize finds the three widgets by fixed hierarchy
 * paths under the page object and wires the button, so it must run before SetActive or
 * SetMessageData, which write to those widgets. SetData takes the callback and both texts from the
 * data object, and SetMessageData reformats the body and shows the page. Pressing the button runs
 * the callback and then asks the UI manager to destroy this popup, while deactivating clears the
 * callback.
 */
using System;
using System.Text.RegularExpressions;
using Zenlanix.UiManagment.UiData;
using TMPro;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class InformationPopup : BasePage
    {
        private TMP_Text headerText;
        private TMP_Text messageText;
        private Button okButton;

        private Action callback;

        public InformationPopup(IUiManager uiManager) : base(uiManager)
        {}

        public override void Initialize()
        {
            base.Initialize();

            headerText = page.transform.Find("Panel-Background/Panel-Parent/Text-Header")
                .GetComponent<TMP_Text>();

            messageText = page.transform.Find("Panel-Background/Panel-Parent/Text-Description")
                .GetComponent<TMP_Text>();

            // The button is reached through a child named with spaces, so this path must match the
            // hierarchy character for character or Find returns null and GetComponent throws.
            okButton = page.transform.Find("Panel-Background/Panel-Parent/Button-FlatFill/ActualButton - Confirm")
                .GetComponent<Button>();

            okButton.onClick.AddListener(OnOkButtonClick);
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state == true)
            {
                // Activating with null data keeps the earlier texts, but the callback stays null
                // because deactivation cleared it.
                if (data != null)
                    SetData(data);
            }
            else
                callback = null;

            page.SetActive(state);
        }

        // This method is used to set the data of the popup in Page Manager
        public override void SetData(IUiData data)
        {
            base.SetData(data);
            // The cast throws InvalidCastException when data is any type other than
            // ErrorMessageUiData.
            var messageData = (ErrorMessageUiData)data;
            callback = messageData.Callback;
            SetMessageData(messageData.Title, messageData.Message);
        }

        // This method is used to set the text of the popup outside of Page Manager
        public void SetMessageData(string header, string message)
        {
            headerText.text = header;
            // Puts a space before an upper-case letter that follows a lower-case one or that
            // starts a capitalised word, then trims, so "InvalidUserName" becomes "Invalid User
            // Name" and "HTTPError" becomes "HTTP Error".
            message = Regex.Replace(message, "((?<=[a-z])[A-Z]|[A-Z](?=[a-z]))", " $1").Trim();
            // The insertion above can double existing spaces ("Some Word" gives "Some  Word"), so
            // any run of two or more whitespace characters is collapsed to one space.
            message = new Regex (@"\s\s+").Replace(message, " ");
            // These are the literal backslash-r-backslash-n characters, not a real line break, and
            // they are removed; every hyphen, including one inside a word, then becomes a blank
            // line.
            message = message.Replace("\\r\\n", "").Replace("-", "\n\n");
            // This runs after the backslash-r-backslash-n removal; reversed, that sequence would
            // turn into a stray backslash-r followed by a real newline.
            message = message.Replace("\\n", "\n");
            messageText.text = message;

            Show();
        }

        private void OnOkButtonClick()
        {
            // The callback runs before the page is destroyed.
            callback?.Invoke();
            _uiManager.DestroyPage<InformationPopup>();
        }
    }
}
