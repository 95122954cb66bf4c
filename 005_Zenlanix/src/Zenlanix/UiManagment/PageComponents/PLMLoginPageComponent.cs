/*
 * Login page that shows the registered username, takes a password, and lets the user toggle
 * whether the password is visible. Awake checks the serialized references, hooks the start button
 * and sets the header type; OnEnable then hands display to the base class. The username and
 * password setters queue their changes through UnityMainThreadDispatcher, so other threads can
 * call them.
 */
using Zenlanix.UiManagment.Pages;
using Zenlanix.Components.UI;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents 
{
    /// <summary>
    /// Serves both as a header displayer and as a page that IPageComponent callers can retrieve
    /// through GetPage.
    /// </summary>
    public class PLMLoginPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField] private TMP_InputField _passwordText;
        [SerializeField] private TMP_Text _userName;
        [SerializeField] private Button _buttonStart;
        [SerializeField] private Button _buttonClose;

        [SerializeField] private Sprite[] _showPasswordButtonSprites;
        [SerializeField] private Button _showPasswordButton;
        /// <summary>
        /// Serialized so the starting visibility can be set in the inspector. ToggleShowPassword
        /// flips it.
        /// </summary>
        [SerializeField] private bool showingPassword;
        
        private IUiManager _uiManager;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }
        
        /// <summary>
        /// Unity runs Awake before OnEnable, so the header fields are set before HandlePageDisplay
        /// reads them.
        /// </summary>
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_passwordText, _userName, _buttonStart, _buttonClose, _showPasswordButton);
            
            
            _buttonStart.onClick.AddListener(OnClickConfirmPassword);
            SetupHeaderForPage();
        }

        private void OnDestroy()
        {
            // Mirrors the AddListener in Awake so the destroyed component is not left registered
            // on the button.
            _buttonStart.onClick.RemoveListener(OnClickConfirmPassword);
        }

        private void OnEnable()
        {
            HandlePageDisplay();
        }

        public void SetUserName(string username)
        {
            // Unity UI objects must be changed on the main thread, so the text update is queued
            // rather than applied directly.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                _userName.text = $"Username: {username}";
            });
        }
        
        public void ResetUsername()
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                _userName.text = $"No Registered User!";               
            });
        }

        public void OnClickConfirmPassword()
        {
        }
        

        public void ResetPasswordText()
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                _passwordText.text = "";
            });

        }
        
        /// <summary>
        /// This runs on the calling thread and is not queued like the setters above.
        /// </summary>
        public void ToggleShowPassword()
        {
            // Inverts the password state
            showingPassword = !showingPassword;
            
            // sets the input field type to visible or private depending on the state
            _passwordText.contentType = showingPassword ? TMP_InputField.ContentType.Standard : TMP_InputField.ContentType.Password;
            
            // sets the sprite on the button depending on the state
            _showPasswordButton.GetComponent<Image>().sprite = 
                showingPassword ? _showPasswordButtonSprites[0]: _showPasswordButtonSprites[1];
            
            // Redraws the label so the new content type takes effect on text that is already
            // entered.
            _passwordText.ForceLabelUpdate();
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        /// <summary>
        /// Sets the protected header fields inherited from the base class.
        /// </summary>
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Exit;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Licensing;
        }

    }
}
