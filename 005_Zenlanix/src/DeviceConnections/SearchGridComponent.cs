/*
 * Unity view for the device search screen. It also acts as the presenter's error handler. Zenject
 * injection supplies a DeviceStateSource. Start then builds the model and presenter from the right
 * slot and triggers the first fetch. Later enables refresh again, and each device tile sends its
 * clicks back to the presenter. The _isRefreshing flag is shared: LoadingOn and LoadingOff set it,
 * and Update spins the loading circle while it is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIBEVIO;
using Zenlanix;
using Zenlanix.Extensions;
using Zenlanix.SDK.SDKDataModel;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Base;

namespace DeviceConnections
{
    public class SearchGridComponent : MonoBehaviour, IDeviceSearchView, IInternalErrorHandler
    {
        private List<GameObject> _gridObjects = new List<GameObject>();

        [SerializeField]
        private Button _refreshButton;

        [SerializeField]
        private Button _closeButton;

        private DeviceSearchPresenter _presenter;

        /// <summary>
        /// Delivered through the InjectionCoordinator callback. Initialize dereferences it, so it
        /// must be set before Start runs.
        /// </summary>
        private DeviceStateSource _deviceStateSource;

        public Button CloseButton
        {
            get => _closeButton;
            private set => _closeButton = value;
        }

        [Inject]
        private void Constructor(InjectionCoordinator injectionCoordinator)
        {
            // Registers Injection as the callback that receives the DeviceStateSource.
            injectionCoordinator.Inject<DeviceStateSource>(Injection);
        }

        private void Injection(DeviceStateSource deviceStateSource)
        {
            _deviceStateSource = deviceStateSource;
        }

        [SerializeField] private GameObject _gridLayout;
        [SerializeField] private GameObject _gridItemPrefab;

        [SerializeField] private GameObject _loadingCircle;
        [SerializeField] private Image _loadingCircleImage;
        [SerializeField] private RectTransform _loadingCircleRectTransform;
        [SerializeField] private Settings.Components.SettingInfoToolTip _plmInfoButton;
        [SerializeField] private TMP_Text _testStatus;
        [SerializeField] private TMP_Text _resultsCount;

        private IDeviceConnector _deviceConnector;

        private IDeviceSlot _deviceSlot;
        private ISlotManager _slotManager;

        /// <summary>
        /// True from LoadingOn until LoadingOff. It drives the rotation in Update and guards the
        /// LoadingOff calls.
        /// </summary>
        private bool _isRefreshing;

        private const float RotateSpeed = 200f;

        private const string FoundKey = "found";
        private const string ConnectedKey = "Connected";
        private const string ConnectingKey = "Connecting";
        private const string FailedKey = "Failed";
        private const string ScanningKey = "Scanning";

        /// <summary>
        /// Re-read on every access. It is true only when the stored int is 1; a missing key counts
        /// as 0.
        /// </summary>
        private bool _isForPLM => PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 0) == 1;

        private const string PleaseEnsureWarning = "PLEASE ENSURE YOU ARE CONNECTED DIRECTLY TO THE DEVICE THROUGH WIFI OR USB";
        public UnityEngine.Events.UnityEvent OnConnected;

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        void Awake()
        {
            _refreshButton.onClick.RemoveAllListeners();
            // The lambda reads _presenter at click time, so it works even though the presenter is
            // only created in Start; a click before Start would hit null.
            _refreshButton.onClick.AddListener(() => { _presenter.OnRefreshButtonPressed(); });

            _resultsCount.text = "0 " + LanguageProcessor.GetString(FoundKey);

            _plmInfoButton.SetTooltip(PleaseEnsureWarning);
        }

        void Start()
        {
            Initialize();
        }

        void OnEnable()
        {
            Zenlanix.Tools.Logger.Log($"DEVICE SEARCH : for plm? = {_isForPLM}");
            // The first OnEnable runs before Start, so _presenter is null and this is skipped;
            // Initialize's OnStart does the first fetch. Later re-enables trigger a refresh here.
            _presenter?.OnStart();
            _plmInfoButton.SetTooltip(PleaseEnsureWarning);
        }

        private void Update()
        {
            if (_isRefreshing)
            {
                // 200 degrees per second scaled by frame time. At 60 fps (deltaTime ≈ 0.0167) that
                // is about 3.3 degrees per frame.
                _loadingCircleRectTransform.Rotate(0, 0, RotateSpeed * Time.deltaTime);
            }
        }

        public void Initialize()
        {
            // Taken from the right provider, so the model's default connection type is that slot's
            // type.
            _deviceSlot = _deviceStateSource.GetSlotManager().RightProvider.Slot;
            _deviceConnector = _deviceStateSource.GetConnector().Connector;
            _slotManager = _deviceStateSource.GetSlotManager().SlotManager;


            // This component serves as both the view and the error handler.
            _presenter = new DeviceSearchPresenter(new DeviceSearchModel(_deviceConnector, _slotManager, _deviceSlot),
                this, this);
            
            _presenter.OnStart();
        }

        public void DisplayItems(List<DeviceItem> devices)
        {
            if (_isForPLM)
            {
                // In PLM mode only Dat and Smash01 devices are counted, but every device still
                // gets a tile. Example: 5 devices with 2 Dat shows "2 found" above 5 tiles.
                int datDevices = devices.Where(x => x.DeviceType == DeviceType.Dat || x.DeviceType == DeviceType.Smash01).ToList().Count;
                _resultsCount.text = datDevices.ToString() + " " + LanguageProcessor.GetString(FoundKey);
            }
            else
            {
                _resultsCount.text = devices.Count.ToString() + " " + LanguageProcessor.GetString(FoundKey);
            }

            // Existing tiles are destroyed before the new list is built.
            _gridObjects.ForEach(item => { Destroy(item); });
            devices.ForEach(device => { CreateObject(device); });
        }

        public void HideRefreshing()
        {
            _testStatus.text = "";

            // LoadingOff runs only while spinning; it also resets the circle's rotation.
            if (_isRefreshing)
            {
                LoadingOff();
            }
        }

        public async Task ShowConnectedAsync()
        {
            _testStatus.text = LanguageProcessor.GetString(ConnectedKey);

            if (_isRefreshing)
            {
                LoadingOff();
            }
            // Raised after the status text and loading circle are updated. The method contains no
            // await, so it completes synchronously.
            OnConnected?.Invoke();
        }

        public void ShowConnecting()
        {
            LoadingOn();

            _testStatus.text = LanguageProcessor.GetString(ConnectingKey) + "...";
        }

        public void ShowFailed()
        {
            _testStatus.text = LanguageProcessor.GetString(FailedKey);

            if (_isRefreshing)
            {
                LoadingOff();
            }
        }

        public void ShowRefreshing()
        {
            _testStatus.text = LanguageProcessor.GetString(ScanningKey) + "...";

            _resultsCount.text = "";
            LoadingOn();
            // Tiles are cleared at the start of every scan, so a failed fetch leaves the grid
            // empty.
            _gridObjects.ForEach(item => { Destroy(item); });
        }

        public void OnException(Exception exception)
        {
            // As error handler, only the message is logged.
            Zenlanix.Tools.Logger.Log(exception.Message);
        }

        public void StopShowingConnecting()
        {
            // Only the status text is cleared; the loading circle keeps spinning until a later
            // HideRefreshing, ShowConnectedAsync or ShowFailed.
            _testStatus.text = "";
        }

        public void SetDeviceStateManager(IDeviceSlot deviceStateManager)
        {
            _deviceSlot = deviceStateManager;
        }

        public void SetDeviceConnector(IDeviceConnector deviceConnector)
        {
            _deviceConnector = deviceConnector;
        }

        public void SetSlotManager(ISlotManager slotManager)
        {
            _slotManager = slotManager;
        }

        private void CreateObject(DeviceItem item)
        {
            GameObject gridObject = Instantiate(_gridItemPrefab);
            GridItemComponent gridComp = gridObject.GetComponent<GridItemComponent>();
            // worldPositionStays false keeps the prefab's local layout values under the grid.
            gridObject.transform.SetParent(_gridLayout.transform, false);

            gridComp.Load(item);

            gridComp.OnClick.RemoveAllListeners();
            // Each tile's handler captures its own item. Clearing first leaves exactly one
            // listener per tile.
            gridComp.OnClick.AddListener(() => { _presenter.OnConnectToDeviceAsync(item); });

            _gridObjects.Add(gridObject);
        }

        private void LoadingOn()
        {
            _loadingCircleImage.enabled = true;
            _isRefreshing = true;
        }

        private void LoadingOff()
        {
            // Rotation is reset so the next spin starts upright.
            _loadingCircleRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _loadingCircleImage.enabled = false;
            _isRefreshing = false;
        }
    }
}
