/*
 * Drives the second-screen options panel: its toggles and four club-view buttons write straight
 * into the shared settings model, and each change is broadcast through EventManager so the second
 * display can redraw. Init must run first; it fetches the settings model from the save library,
 * wires every listener, and subscribes to the club-view scroll and new-session events.
 * ShowOptionPanel copies the model into a temporary snapshot. Save writes the live model to JSON,
 * while Cancel and Exit hand that snapshot back to the model. SetTogglesData pushes the model's
 * values into the controls, which re-fires the change handlers of any control whose state differs.
 */
using System;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class SecondScreenOptionsPageComponent : MonoBehaviour, IPageComponent
    {
        /// <summary>
        /// Live settings shared through the save library; every handler changes it at once, so
        /// edits take effect on the second display before Save is pressed.
        /// </summary>
        private SettingsDataModel _settingsDataModel;
        /// <summary>
        /// Snapshot used by Cancel and Exit; it only holds the model's values after ShowOptionPanel
        /// has copied them into it.
        /// </summary>
        private TempSettingsDataModel _tempSettingsDataModel;

        #region References

        [SerializeField] private Toggle _distanceToggleOnOff;
        [SerializeField] private Toggle _distanceToggleCarryTotal;
        [SerializeField] private Toggle _offlineToggleOnOff;
        [SerializeField] private Toggle _offlineToggleCarryTotal;
        [SerializeField] private Toggle _curveToggleOnOff;
        [SerializeField] private Toggle _chaseCameraToggle;
        [SerializeField] private Toggle _multiMonitorTilesToggle;
        [SerializeField] private Toggle _clubViewToggle;
        [SerializeField] private Button _topViewClubButton;
        [SerializeField] private Button _sideViewClubButton;
        [SerializeField] private Button _spinViewClubButton;
        [SerializeField] private Button _impactViewClubButton;

        [SerializeField] private GameObject _optionPage;
        [SerializeField] private GameObject _swapPage;

        /// <summary>
        /// Each sprite array needs at least two entries: index 0 is shown when that view is
        /// selected and index 1 when it is not.
        /// </summary>
        [SerializeField] private Sprite[] _topViewSprites;
        [SerializeField] private Sprite[] _sideViewSprites;
        [SerializeField] private Sprite[] _spinViewSprites;
        [SerializeField] private Sprite[] _impactViewSprites;

        [SerializeField] private Button _saveButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _exitButton;
        /// <summary>
        /// Count of names in ClubViewTypes, set in Init and used as the upper bound when scrolling
        /// wraps.
        /// </summary>
        private int _clubViewLength;
        #endregion

        /// <summary>
        /// Indexed by the saved club-view number in LoadClubToggle; the order is top, spin, side,
        /// impact, and any index outside 0 to 3 throws.
        /// </summary>
        private Button[] _clubViewButtons;

        #region Zenject Injection

        private CamerasController _camerasController;

        [Inject]
        private void Constructor(CamerasController camerasController)
        {
            _camerasController = camerasController;
        }

        #endregion

        /// <summary>
        /// Must run once before any other public method, because every handler reads the settings
        /// model and the button array that are set here.
        /// </summary>
        public void Init()
        {
            this.HandleNullChecks(_distanceToggleOnOff,
                _distanceToggleCarryTotal,
                _offlineToggleOnOff,
                _offlineToggleCarryTotal,
                _curveToggleOnOff,
                _chaseCameraToggle,
                _multiMonitorTilesToggle,
                _clubViewToggle,
                _topViewClubButton,
                _sideViewClubButton,
                _spinViewClubButton,
                _impactViewClubButton,
                _optionPage,
                _swapPage,
                _saveButton,
                _cancelButton,
                _exitButton);
            // Counted from the enum's names, so adding a value to ClubViewTypes widens the scroll
            // range without changing this code.
            _clubViewLength = Enum.GetNames(typeof(ClubViewTypes)).Length;
            _clubViewButtons = new[]
            {
                _topViewClubButton, _spinViewClubButton, _sideViewClubButton, _impactViewClubButton
            };
            // The 'as' cast gives null if the stored model is of another type, and every handler
            // that reads the model would then throw.
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary
                .GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            // Starts empty; only ShowOptionPanel fills it.
            _tempSettingsDataModel = new TempSettingsDataModel();

            EventManager.Instance.GetEvent<OnSecondDisplayClubViewScroll>().intEvent += OnHandleClubViewScroll;
            EventManager.Instance.GetEvent<OnNewSessionOpenEvent>().simpleEvent += OnNewSessionOpen;
            _distanceToggleOnOff.onValueChanged.AddListener(OnDistanceDataTilesToggleChanged);
            _distanceToggleCarryTotal.onValueChanged.AddListener(OnDistanceCarryDataTilesToggleChanged);
            _offlineToggleOnOff.onValueChanged.AddListener(OnOfflineDataTilesToggleChanged);
            _offlineToggleCarryTotal.onValueChanged.AddListener(OnOfflineCarryDataTilesToggleChanged);
            _curveToggleOnOff.onValueChanged.AddListener(OnCurveDataTilesToggleChanged);
            _multiMonitorTilesToggle.onValueChanged.AddListener(OnMultiMonitorDataTilesToggleChanged);
            _clubViewToggle.onValueChanged.AddListener(OnClubViewTilesToggleChanged);
            // Sets the toggle state directly, which shows the saved state without firing
            // onValueChanged during setup.
            _multiMonitorTilesToggle.SetIsOnWithoutNotify(_settingsDataModel
                .secondDisplayEnableMultimonitorTiles);
            _chaseCameraToggle.onValueChanged.AddListener(OnChaseCamForSecondDisplayToggled);
            _chaseCameraToggle.onValueChanged.AddListener(OnChaseCameraToggleChanged);
            // Assigned after both chase listeners are attached, so if the saved value differs from
            // the toggle's current state Unity fires onValueChanged: the chase event for the
            // second screen is raised and the settings are written to JSON.
            _chaseCameraToggle.isOn = _settingsDataModel.chaseCamSecondaryDisplay;

            // Each club button maps to one fixed ClubViewTypes value and goes through the same
            // restyle-and-broadcast path.
            _topViewClubButton.onClick.AddListener(() => OnClubToggleChanged(ClubViewTypes.Top));
            _sideViewClubButton.onClick.AddListener(() => OnClubToggleChanged(ClubViewTypes.Side));
            _spinViewClubButton.onClick.AddListener(() => OnClubToggleChanged(ClubViewTypes.Spin));
            _impactViewClubButton.onClick.AddListener(() => OnClubToggleChanged(ClubViewTypes.Impact));
            _saveButton.onClick.AddListener(OnSaveButtonClick);
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
            // Exit shares the Cancel handler, so closing the panel also restores the snapshot and
            // drops unsaved edits.
            _exitButton.onClick.AddListener(OnCancelButtonClick);
        }

        /// <summary>
        /// Unsubscribes from the EventManager singleton's events so they stop calling into this
        /// component once it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnSecondDisplayClubViewScroll>().intEvent -= OnHandleClubViewScroll;
            EventManager.Instance.GetEvent<OnNewSessionOpenEvent>().simpleEvent -= OnNewSessionOpen;
            _distanceToggleOnOff.onValueChanged.RemoveListener(OnDistanceDataTilesToggleChanged);
            _distanceToggleCarryTotal.onValueChanged.RemoveListener(OnDistanceCarryDataTilesToggleChanged);
            _offlineToggleOnOff.onValueChanged.RemoveListener(OnOfflineDataTilesToggleChanged);
            _offlineToggleCarryTotal.onValueChanged.RemoveListener(OnOfflineCarryDataTilesToggleChanged);
            _curveToggleOnOff.onValueChanged.RemoveListener(OnCurveDataTilesToggleChanged);
            _multiMonitorTilesToggle.onValueChanged.RemoveListener(OnMultiMonitorDataTilesToggleChanged);
            _clubViewToggle.onValueChanged.RemoveListener(OnClubViewTilesToggleChanged);
            _chaseCameraToggle.onValueChanged.RemoveListener(OnChaseCamForSecondDisplayToggled);
            _chaseCameraToggle.onValueChanged.RemoveListener(OnChaseCameraToggleChanged);

            _topViewClubButton.onClick.RemoveListener(() => OnClubToggleChanged(ClubViewTypes.Top));
            _sideViewClubButton.onClick.RemoveListener(() => OnClubToggleChanged(ClubViewTypes.Side));
            _spinViewClubButton.onClick.RemoveListener(() => OnClubToggleChanged(ClubViewTypes.Spin));
            _impactViewClubButton.onClick.RemoveListener(() => OnClubToggleChanged(ClubViewTypes.Impact));
            _saveButton.onClick.RemoveListener(OnSaveButtonClick);
            _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
            _exitButton.onClick.RemoveListener(OnCancelButtonClick);
        }

        /// <summary>
        /// Assigning isOn fires onValueChanged only for toggles whose state actually changes; those
        /// handlers write the same value back and raise the second-display events. The
        /// multi-monitor toggle is included here, although Init set it without notification.
        /// </summary>
        public void SetTogglesData()
        {
            _distanceToggleOnOff.isOn = _settingsDataModel.secondDisplayDistance;
            _distanceToggleCarryTotal.isOn = _settingsDataModel.secondDisplayDistanceCarryOrTotal;
            _offlineToggleOnOff.isOn = _settingsDataModel.secondDisplayOffline;
            _offlineToggleCarryTotal.isOn = _settingsDataModel.secondDisplayOfflineCarryOrTotal;
            _curveToggleOnOff.isOn = _settingsDataModel.secondDisplayCurve;
            _chaseCameraToggle.isOn = _settingsDataModel.chaseCamSecondaryDisplay;
            _clubViewToggle.isOn = _settingsDataModel.secondDisplayClubView;;
            _multiMonitorTilesToggle.isOn = _settingsDataModel.secondDisplayEnableMultimonitorTiles;
            // Highlights the saved club button and restyles all four; the saved index must lie
            // between 0 and 3.
            LoadClubToggle(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        /// <summary>
        /// A snapshot is taken each time the panel opens, so Cancel returns to the values that were
        /// present when it was last shown, not to the values on disk.
        /// </summary>
        public void ShowOptionPanel()
        {
            _tempSettingsDataModel.SaveSettingsState(_settingsDataModel);
            _optionPage.SetActive(true);
        }

        public void ShowSwapPanel()
        {
            _swapPage.SetActive(true);
        }
        
        public GameObject GetPage()
        {
            return gameObject;
        }

        private void OnNewSessionOpen()
        {
            SetTogglesData();
        }

        /// <summary>
        /// Steps the selected club view by value and wraps at either end: with four enum names, 3 +
        /// 1 = 4 becomes 0 and 0 - 1 = -1 becomes 3. Any overshoot jumps straight to the opposite
        /// end instead of wrapping modulo, so 3 + 2 also gives 0. Only the model and the broadcast
        /// events change; the button sprites are not restyled on this path.
        /// </summary>
        private void OnHandleClubViewScroll(int value)
        {
            var currentValue = _settingsDataModel.secondDisplayClubViewTypeSelected;
            currentValue += value;
            if (currentValue >= _clubViewLength)
                currentValue = 0;
            else if (currentValue < 0)
                currentValue = _clubViewLength - 1;

            _settingsDataModel.secondDisplayClubViewTypeSelected = currentValue;
            SaveClubDataChanges(currentValue);
        }

        /// <summary>
        /// Reads the toggle's state rather than the isOn argument; the two agree whenever Unity
        /// invokes the listener.
        /// </summary>
        private void OnClubViewTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayClubView = _clubViewToggle.isOn;
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        private void OnMultiMonitorDataTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayEnableMultimonitorTiles = _multiMonitorTilesToggle.isOn;
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        /// <summary>
        /// The on/off data-tile toggles go through SaveDataTileChanges with the new flag, while the
        /// carry/total, multi-monitor and club-view toggles go through SaveClubDataChanges with the
        /// current club index.
        /// </summary>
        private void OnCurveDataTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayCurve = _curveToggleOnOff.isOn;
            SaveDataTileChanges(_settingsDataModel.secondDisplayCurve);
        }

        private void OnOfflineDataTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayOffline = _offlineToggleOnOff.isOn;
            SaveDataTileChanges(_settingsDataModel.secondDisplayOffline);
        }

        private void OnOfflineCarryDataTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayOfflineCarryOrTotal = _offlineToggleCarryTotal.isOn;
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        private void OnDistanceCarryDataTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayDistanceCarryOrTotal = _distanceToggleCarryTotal.isOn;
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        private void OnDistanceDataTilesToggleChanged(bool isOn)
        {
            _settingsDataModel.secondDisplayDistance = _distanceToggleOnOff.isOn;
            SaveDataTileChanges(isOn);
        }
        
        /// <summary>
        /// Unlike the other toggles, this one writes the settings to JSON at once, so a later
        /// Cancel restores the model in memory while the file already holds the new chase flag.
        /// </summary>
        private void OnChaseCameraToggleChanged(bool isOn)
        {
            _settingsDataModel.chaseCamSecondaryDisplay = isOn;
            ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        /// <summary>
        /// Second listener on the same toggle; it only forwards the new state as
        /// OnActiveChaseForSecondScreen.
        /// </summary>
        private void OnChaseCamForSecondDisplayToggled(bool isOn)
        {
            EventManager.Instance.InvokeBool<OnActiveChaseForSecondScreen>(isOn);
        }

        /// <summary>
        /// Used when loading saved state: selects the button at index and then runs the same path
        /// as a click, which broadcasts the selection again.
        /// </summary>
        private void LoadClubToggle(int index)
        {
            _clubViewButtons[index].Select();
            OnClubToggleChanged((ClubViewTypes)index);
        }

        /// <summary>
        /// Writes nothing to disk; it raises a data-tile change with no payload and then passes the
        /// club index on OnSecondDisplayClubToggleChanged.
        /// </summary>
        private void SaveClubDataChanges(int value)
        {
            EventManager.Instance.Invoke<OnSecondDisplayDataTileToggleChanged>();
            EventManager.Instance.InvokeInt<OnSecondDisplayClubToggleChanged>(value);
        }

        /// <summary>
        /// Writes nothing to disk; it raises the data-tile change event once with no payload and
        /// once carrying the flag.
        /// </summary>
        private void SaveDataTileChanges(bool isOn)
        {
            EventManager.Instance.Invoke<OnSecondDisplayDataTileToggleChanged>();
            EventManager.Instance.InvokeBool<OnSecondDisplayDataTileToggleChanged>(isOn);
        }

        /// <summary>
        /// Restyles all four buttons so that only the chosen one shows its index-0 sprite and white
        /// label, while the rest show index 1 and black text. It then stores the type's integer
        /// value and broadcasts it along with OnClubToggleChangedEvent.
        /// </summary>
        private void OnClubToggleChanged(ClubViewTypes clubViewType)
        {
            _topViewClubButton.GetComponent<Image>().sprite =
                clubViewType == ClubViewTypes.Top ? _topViewSprites[0] : _topViewSprites[1];
            _spinViewClubButton.GetComponent<Image>().sprite =
                clubViewType == ClubViewTypes.Spin ? _spinViewSprites[0] : _spinViewSprites[1];
            _sideViewClubButton.GetComponent<Image>().sprite =
                clubViewType == ClubViewTypes.Side ? _sideViewSprites[0] : _sideViewSprites[1];
            _impactViewClubButton.GetComponent<Image>().sprite =
                clubViewType == ClubViewTypes.Impact ? _impactViewSprites[0] : _impactViewSprites[1];

            _topViewClubButton.GetComponentInChildren<TMPro.TMP_Text>().color =
                clubViewType == ClubViewTypes.Top ? Color.white : Color.black;
            _spinViewClubButton.GetComponentInChildren<TMPro.TMP_Text>().color =
                clubViewType == ClubViewTypes.Spin ? Color.white : Color.black;

            _sideViewClubButton.GetComponentInChildren<TMPro.TMP_Text>().color =
                clubViewType == ClubViewTypes.Side ? Color.white : Color.black;

            _impactViewClubButton.GetComponentInChildren<TMPro.TMP_Text>().color =
                clubViewType == ClubViewTypes.Impact ? Color.white : Color.black;

            _settingsDataModel.secondDisplayClubViewTypeSelected = (int)clubViewType;
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
            EventManager.Instance.Invoke<OnClubToggleChangedEvent>();
        }

        /// <summary>
        /// Writes the live model, which already holds every edit, then broadcasts again so
        /// listeners refresh; the snapshot is not updated here, so a later Cancel still uses the
        /// one taken at the last ShowOptionPanel.
        /// </summary>
        private void OnSaveButtonClick()
        {
            ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }

        /// <summary>
        /// Passes the snapshot from ShowOptionPanel to the model's ResetData and broadcasts again;
        /// the controls are not updated here, so SetTogglesData is needed to show the restored
        /// values.
        /// </summary>
        private void OnCancelButtonClick()
        {
            _settingsDataModel.ResetData(_tempSettingsDataModel);
            SaveClubDataChanges(_settingsDataModel.secondDisplayClubViewTypeSelected);
        }
    }
}
