/*
 * Shows a lighter information popup that the user closes with an exit button. Initialize resolves
 * the header, description and exit button under one shared panel path and subscribes the close
 * handler, and Dispose removes that subscription. Activating with InformationPanelUiData passes
 * the text and background type to the page component instead of the fields found here.
 * SetMessageData writes those fields itself with the same message reformatting as
 * InformationPopup, then shows the page. Closing only asks the UI manager to destroy this popup.
 */
using System;
using System.Text.RegularExpressions;
using Assets.Scripts.Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using TMPro;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class InformationPopupSimple : BasePage
    {
        private TMP_Text _headerText;
        private TMP_Text _messageText;
        private Button _closeButton;

        /// <summary>
        /// Each child path is appended directly to this prefix, so the prefix must keep its
        /// trailing slash.
        /// </summary>
        private const string PanelParentPath    = "Panel-Background/Panel-Parent/";
        private const string HeaderPath         = "Text-Header";
        private const string DescriptionPath    = "Text-Description";
        private const string ExitButtonPath     = "Button-ExitCircle";

        public InformationPopupSimple(IUiManager uiManager) : base(uiManager)
        { }

        public override void Initialize()
        {
            base.Initialize();

            _headerText = page.transform.Find($"{PanelParentPath}{HeaderPath}").GetComponent<TMP_Text>();
            _messageText = page.transform.Find($"{PanelParentPath}{DescriptionPath}").GetComponent<TMP_Text>();
            _closeButton = page.transform.Find($"{PanelParentPath}{ExitButtonPath}").GetComponent<Button>();
            
            _closeButton.onClick.AddListener(OnCloseButtonClicked);
        }

        public override void Dispose()
        {
            base.Dispose();

            _closeButton.onClick.RemoveListener(OnCloseButtonClicked);
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state && data != null)
            {
                // The cast throws InvalidCastException for any other data type; null data skips
                // filling and only toggles the page.
                var informationData = (InformationPanelUiData)data;
                SetData(informationData);
            }

            page.SetActive(state);
        }

        // This method is used to set the text of the popup outside of Page Manager
        public void SetMessageData(string header, string message)
        {
            _headerText.text = header;
            // Splits camel case into words, for example "NetworkTimeout" becomes "Network
            // Timeout"; the next steps collapse doubled spaces and handle escape text and hyphens
            // exactly as in InformationPopup.
            message = Regex.Replace(message, "((?<=[a-z])[A-Z]|[A-Z](?=[a-z]))", " $1").Trim();
            message = new Regex(@"\s\s+").Replace(message, " ");
            message = message.Replace("\\r\\n", "").Replace("-", "\n\n");
            message = message.Replace("\\n", "\n");
            _messageText.text = message;

            Show();
        }

        private void SetData(InformationPanelUiData data)
        {
            var pageComponent = GetPageComponent<InformationPopupPageComponent>();
            pageComponent.SetPopupText(data.Header, data.Description);
            // The enum value is passed as its integer, so the component's background choices must
            // follow the enum's numbering.
            pageComponent.SetBackground((int)data.BackgroundType);
        }

        private void OnCloseButtonClicked()
        {
            _uiManager.DestroyPage<InformationPopupSimple>();
        }
    }
}
