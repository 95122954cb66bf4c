/*
 * Shows a confirm/cancel popup whose texts and callbacks come from TwoButtonsPopupUiData. Zenject
 * injects the UI manager, Start attaches both button listeners and OnDestroy removes them. Each
 * click runs the matching callback, if one was set, and then asks the UI manager to destroy the
 * TwoButtonsPopup page, so either button closes the popup.
 */
namespace Assets.Scripts.Zenlanix.UiManagment.PageComponents
{
    using System;
    using global::Zenlanix.Extensions;
    using global::Zenlanix.UiManagment;
    using global::Zenlanix.UiManagment.Pages;
    using global::Zenlanix.UiManagment.UiData;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using Zenject;
    using UI = UnityEngine.UI;

    public class TwoButtonsPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField]
        private TMP_Text _headerText;
        [SerializeField]
        private TMP_Text _messageText;
        [SerializeField]
        private TMP_Text _confirmButtonText;
        [SerializeField]
        private TMP_Text _cancelButtonText;
        [SerializeField]
        private UI.Button _okButton;
        [SerializeField]
        private UI.Button _cancelButton;

        /// <summary>
        /// Both callbacks are null until SetData runs and stay null if the data leaves them unset;
        /// the click handlers tolerate this.
        /// </summary>
        private Action _confirmCallback;
        private Action _cancelCallback;

        private IUiManager _uiManager;

        // ZENJECT
        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        // MONO

        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(_headerText, _messageText, _okButton, _cancelButton);
        }

        private void Start()
        {
            _okButton.onClick.AddListener(OnOkButtonClick);
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
        }

        private void OnDestroy()
        {
            _okButton.onClick.RemoveListener(OnOkButtonClick);
            _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
        }

        // PUBLIC METHODS

        // IPageComponent

        public GameObject GetPage()
        {
            return gameObject;
        }

        /// <summary>
        /// The listeners read the callback fields at click time, so SetData works whether it is
        /// called before or after Start.
        /// </summary>
        public void SetData(TwoButtonsPopupUiData data)
        {
            _headerText.text = data.Title;
            _messageText.text = data.Message;
            _confirmButtonText.text = data.ConfirmButtonText;
            _cancelButtonText.text = data.CancelButtonText;
            _confirmCallback = data.ConfirmCallback;
            _cancelCallback = data.CancelCallback;
        }

        private void OnOkButtonClick()
        {
            // The callback runs before the page is destroyed, so an exception in it stops
            // DestroyPage from being reached.
            _confirmCallback?.Invoke();

            _uiManager.DestroyPage<TwoButtonsPopup>();
        }

        private void OnCancelButtonClick()
        {
            _cancelCallback?.Invoke();

            // The same page type is destroyed as on confirm, so cancel closes the popup too.
            _uiManager.DestroyPage<TwoButtonsPopup>();
        }
    }
}
