/*
 * Drives one row of the player selection list: it shows a player's name, session count and
 * last-active text, and turns the row's buttons and toggles into actions. SetPlayerDetails fills
 * the row. The selection toggle calls SetSelectedVisual, which updates fonts, the online logo or
 * login button and the delete state, reports the selection outward, and starts a coroutine that
 * recolours the row at the end of the frame. Colour theme, language and network-player events
 * refresh the same visuals. Edit, login and delete clicks open pages through IUiManager, and
 * starring saves the player through DataSystemFacade.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DataSystemFacade = DataSystem.DataSystemFacade;
using PlayerConfigurationPage = Assets.Scripts.Zenlanix.UiManagment.Pages.PlayerConfigurationPage;

namespace Zenlanix.Workflows
{
    public class PlayerButtonComponent : MonoBehaviour
    {
        [SerializeField] private Button _editButton;
        [SerializeField] private Button _fsxLiveLoginButton;

        [SerializeField] private Button _deleteButton;
        /// <summary>
        /// Faded and made non-interactable for the row of the stored user; see
        /// EnablePlayerDeleteButton.
        /// </summary>
        [SerializeField] private CanvasGroup _deleteCanvasGroup;
        private DataSystemFacade _dataSystemFacade;
        [SerializeField] private PlayerSelectionComponent _playerSelectionComponent;

        [SerializeField] private Image _fsxLiveLogoImage;
        [SerializeField] private Image _fsxLiveLogoConnectedImage;
        [SerializeField] private Image _fsxLiveLogoLoginImage;
        /// <summary>
        /// Every image here receives the same row colour in SetRowColor.
        /// </summary>
        [SerializeField] private Image[] _rowBgImages;

        [SerializeField] private TMP_FontAsset _selectedFont;
        [SerializeField] private TMP_FontAsset _defaultFont;

        [SerializeField] private TMP_Text _nameTMP;

        [SerializeField] private TMP_Text _sessionCountTMP;
        [SerializeField] private TMP_Text _lastActiveTMP;

        [SerializeField] private TMP_Text _connectedTMP;
        [SerializeField] private TMP_Text _loginTMP;
        [SerializeField] private Toggle _starToggle;
        [SerializeField] private Toggle _selectionToggle;
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _buttonColor;
        /// <summary>
        /// Index 0 holds the dark row colour and index 1 the light one; OnChangeColorTheme
        /// overwrites both from the theme, starting in Awake.
        /// </summary>
        [SerializeField] private Color[] _rowColors;

        private PlayerSelectionScrollRectController.Player _player;
        public PlayerSelectionScrollRectController PlayerSelectionScrollRectController;

        /// <summary>
        /// The player this row shows; null until SetPlayerDetails.
        /// </summary>
        public SelmeDex.FsxLivePlayer<PerformanceSession, PerformanceShot> Player => _player.PlayerInfo;

        /// <summary>
        /// Selects this row as a click on its toggle would.
        /// </summary>
        public void SetToggleSelected()
        {
            _selectionToggle.isOn = true;
        }

        private IUiManager _uiManager;

        /// <summary>
        /// Alpha of the delete button while it is disabled.
        /// </summary>
        private const float ButtonFadeValue = .25f;


        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade, IUiManager uiManager)
        {
            _dataSystemFacade = dataSystemFacade;
            _uiManager = uiManager;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            // AddTo(this) ends each of these subscriptions when this component is destroyed; the
            // C# events subscribed further down are removed by hand in OnDestroy instead.
            _editButton.OnClickAsObservable().Subscribe(_ => OnEditButtonClick()).AddTo(this);
            _fsxLiveLoginButton.OnClickAsObservable().Subscribe(_ => OnLiveLoginButtonClick()).AddTo(this);
            _deleteButton.OnClickAsObservable().Subscribe(_ => OnDeleteButtonClick()).AddTo(this);
            _selectionToggle.OnValueChangedAsObservable().Subscribe(_ => SetSelected(_selectionToggle.isOn)).AddTo(this);
            // Task.Run starts SetStarredAsync on a thread-pool thread without awaiting it, so the
            // toggle handler returns at once.
            _starToggle.OnValueChangedAsObservable().Subscribe(_ => Task.Run(async () => await SetStarredAsync(_starToggle.isOn))).AddTo(this);
            var colorController = ServiceLocator.Instance.ColorChangeController;
            colorController.OnChangeColorTheme += OnChangeColorTheme;
            
            EventManager.Instance.GetEvent<OnUpdateNetworkPlayer>().stringEvent += OnUpdateNetworkPlayer;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += OnLanguageChanged;
            // Applies the current theme once at start instead of waiting for the first theme
            // change.
            OnChangeColorTheme();
        }

        private void OnDestroy()
        {
            var colorController = ServiceLocator.Instance.ColorChangeController;
            colorController.OnChangeColorTheme -= OnChangeColorTheme;
            EventManager.Instance.GetEvent<OnUpdateNetworkPlayer>().stringEvent -= OnUpdateNetworkPlayer;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= OnLanguageChanged;
        }

        public void SetPlayerDetails(PlayerSelectionScrollRectController.Player player,
            PlayerSelectionComponent playerSelectionComponent)
        {
            _player = player;
            _playerSelectionComponent = playerSelectionComponent;
            _nameTMP.text = player.PlayerInfo.playerName;
            _sessionCountTMP.text = player.PlayerInfo.SessionsCount.ToString();
            // Recomputed in OnLanguageChanged so the text follows the active language.
            _lastActiveTMP.text = PlayerSelectionScrollRectController.GetLastActiveStringFromPlayer(player.PlayerInfo);
        }

        /// <summary>
        /// With updateWithoutNotifyingComponent true, only the toggles are synced, silently, as the
        /// theme refresh does. With false, the selection is pushed to PlayerSelectionComponent and
        /// the scroll controller.
        /// </summary>
        public void SetSelectedVisual(bool isSelected, bool updateWithoutNotifyingComponent)
        {
            _nameTMP.font = isSelected ? _selectedFont : _defaultFont;
            _sessionCountTMP.font = isSelected ? _selectedFont : _defaultFont;
            _lastActiveTMP.font = isSelected ? _selectedFont : _defaultFont;
            if (_player.PlayerInfo != null)
            {
                EnableFsxLiveButtonOrLogo(_player.PlayerInfo.IsOnlineAccount);
            }

            if (updateWithoutNotifyingComponent)
            {
                // SetIsOnWithoutNotify keeps the toggle subscription from calling back into
                // SetSelected.
                _selectionToggle.SetIsOnWithoutNotify(isSelected);

                if (_player.PlayerInfo != null)
                {
                    _starToggle.SetIsOnWithoutNotify(_player.PlayerInfo.Info.Starred);
                }
            }
            else
            {
                if (isSelected)
                {
                    if (_player.PlayerInfo != null)
                    {
                        // Selecting informs both the selection component and the scroll
                        // controller, the latter by player ID. Deselecting only clears the
                        // component, and only if one has been assigned.
                        _playerSelectionComponent.SetSelectedPlayer(_player.PlayerInfo);
                        PlayerSelectionScrollRectController.SetPlayerSelected(_player.PlayerInfo.ID, isSelected);
                    }
                }
                else if (_playerSelectionComponent != null)
                {
                    _playerSelectionComponent.SetSelectedPlayer(null);
                }
            }

            // Coroutines cannot start on an inactive object, so an inactive row keeps its old
            // colours until a later call.
            if (isActiveAndEnabled) StartCoroutine(SetRowColor(isSelected));
            // These theme colours apply immediately; for a selected row in default mode,
            // SetRowColor replaces them with white once the frame ends.
            _nameTMP.color = ServiceLocator.Instance.ColorChangeController
                .GetColor<PlayerSelectionPage>(ContentTypes.simpleText);
            _sessionCountTMP.color = ServiceLocator.Instance.ColorChangeController
                .GetColor<PlayerSelectionPage>(ContentTypes.simpleText);
            _lastActiveTMP.color = ServiceLocator.Instance.ColorChangeController
                .GetColor<PlayerSelectionPage>(ContentTypes.simpleText);
        }

        private void OnChangeColorTheme()
        {
            _rowColors[0] = ServiceLocator.Instance.ColorChangeController
                .GetColor<PlayerSelectionPage>(ContentTypes.tableRowDark);
            _rowColors[1] = ServiceLocator.Instance.ColorChangeController
                .GetColor<PlayerSelectionPage>(ContentTypes.tableRowLight);
            // Reapplies the visuals with the row's current selection state, without notifying
            // anything.
            SetSelectedVisual(_player.isSelected, true);
        }

        private void OnLanguageChanged(string language)
        {
            _lastActiveTMP.text = PlayerSelectionScrollRectController.GetLastActiveStringFromPlayer(_player.PlayerInfo);
        }

        private void OnUpdateNetworkPlayer(string username)
        {
            // Only the row whose FSX Live username matches switches to the connected logo.
            if (_player.PlayerInfo != null && _player.PlayerInfo.FSXLiveUsername == username)
            {
                EnableFsxLiveButtonOrLogo(true);
            }
        }

        private void SetSelected(bool isSelected)
        {
            SetSelectedVisual(isSelected, false);
        }

        private void OnEditButtonClick()
        {
            _playerSelectionComponent.SetSelectedPlayer(_player.PlayerInfo);
            // A static flag that KeyboardEventListener reads (with playerConfigureCheck) to block
            // shortcut keys while a player is being edited.
            PlayerConfigurationComponent.IsEditing = true;
            _uiManager.CreatePage<PlayerConfigurationPage>();
        }

        private void OnLiveLoginButtonClick()
        {
            _uiManager.CreatePage<LoginCreatePlayerPage>().SetActive(true,
                new PlayerUiData() { player = _player.PlayerInfo, successAction = null });
        }

        private void OnDeleteButtonClick()
        {
            var panel = _uiManager.CreatePage<PlayerDeleteConfirmationPopup>();
            var playerUiData = new DeletePlayerMessageUiData() { Player = _player.PlayerInfo, UiManager = _uiManager };
            panel.SetActive(true, playerUiData);
        }

        private async Task SetStarredAsync(bool value)
        {
            // With no player, nothing is changed or saved; otherwise the flag is set in memory
            // before the update is awaited.
            if (_player.PlayerInfo == null)
            {
                return;
            }

            _player.PlayerInfo.Info.Starred = value;
            await _dataSystemFacade.UpdatePlayer(_player.PlayerInfo);
        }

        private IEnumerator SetRowColor(bool isSelected)
        {
            // The colours are applied only after the rest of the current frame has run.
            yield return new WaitForEndOfFrame();
            // Rows alternate by list index: index 4 gives 0 (dark) and index 5 gives 1 (light); a
            // selected row uses _selectedColor instead.
            int rowColorIndex = PlayerSelectionScrollRectController.GetPlayerIndex(_player) % 2;
            var rowColor = isSelected ? _selectedColor : _rowColors[rowColorIndex];
            // ColorBlock is a struct, so these copies are edited and then assigned back to the
            // controls further down.
            var editButtonColors = _editButton.colors;
            var starToggleColors = _starToggle.colors;
            var fsxLiveLoginButtonColors = _fsxLiveLoginButton.colors;
            if (isSelected && ServiceLocator.Instance.ColorChangeController.IsDefaultMode())
            {
                _nameTMP.color = Color.white;
                _sessionCountTMP.color = Color.white;
                _lastActiveTMP.color = Color.white;
            }
            if (isSelected)
            {
                editButtonColors.normalColor = Color.white;
                starToggleColors.normalColor = Color.white;
                fsxLiveLoginButtonColors.normalColor = Color.white;
                _fsxLiveLogoImage.color = Color.white;
                _connectedTMP.color = Color.white;
                _fsxLiveLogoConnectedImage.color = Color.white;
                _loginTMP.color = Color.white;
                _fsxLiveLogoLoginImage.color = Color.white;
            }
            else
            {
                editButtonColors.normalColor = _buttonColor;
                starToggleColors.normalColor = _buttonColor;
                fsxLiveLoginButtonColors.normalColor = _buttonColor;
                _fsxLiveLogoImage.color = _buttonColor;
                _connectedTMP.color = _buttonColor;
                _fsxLiveLogoConnectedImage.color = _buttonColor;
                _loginTMP.color = _buttonColor;
                _fsxLiveLogoLoginImage.color = _buttonColor;
            }

            _editButton.colors = editButtonColors;
            _starToggle.colors = starToggleColors;
            _fsxLiveLoginButton.colors = fsxLiveLoginButtonColors;
            for (int i = 0; i < _rowBgImages.Length; i++)
            {
                _rowBgImages[i].color = rowColor;
            }
        }

        private void EnableFsxLiveButtonOrLogo(bool isFsxAccount)
        {
            _fsxLiveLogoImage.gameObject.SetActive(isFsxAccount);
            // Online accounts show the logo and hide the login button; other accounts show the
            // login button instead.
            _fsxLiveLoginButton.gameObject.SetActive(!isFsxAccount);
            EnablePlayerDeleteButton();
        }

        /// <summary>
        /// Only reached after PlayerInfo has been checked for null. If the stored username matches
        /// the player's name or FSX Live username, ignoring case (stored "PLAYER1" matches
        /// "player1"), the delete button is disabled; otherwise it is enabled.
        /// </summary>
        private void EnablePlayerDeleteButton()
        {
            string username = PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey);
            if (string.Equals(username, _player.PlayerInfo.playerName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(username,
                    _player.PlayerInfo.FSXLiveUsername, StringComparison.OrdinalIgnoreCase))
            {
                SetDeleteButtonState(false);
                return;
            }

            SetDeleteButtonState(true);
        }

        private void SetDeleteButtonState(bool isActive)
        {
            // Alpha is 1 when active and 0.25 when not; clearing interactable also stops clicks
            // and keyboard selection.
            _deleteCanvasGroup.alpha = isActive ? 1 : ButtonFadeValue;
            _deleteCanvasGroup.interactable = isActive;
        }
    }
}
