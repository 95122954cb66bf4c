/*
 * Builds the camera items and fans events out to them. The constructor asks the locator for named
 * scene cameras, fetches data components from fixed scene paths, and hooks the controller-request
 * event. Initialize then creates the base items from those data prefabs, and only afterwards
 * subscribes to session, flight, settings and event-manager events. All items share the
 * cameraItems list, and most handlers pick their targets from it by exact runtime type, so either
 * the first match or every match receives the call. Dispose ends the Rx subscriptions and removes
 * the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.CameraManagment.Data;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Components.SessionRightMenu;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.Repositories;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using Random = UnityEngine.Random;
using UniRx;
using UnityEngine;

namespace Zenlanix.CameraManagment
{
    public class CamerasController : Injectable, IDisposable, ISessionRightMenuDataAggregatorActionHandler
    {
        /// <summary>
        /// Assigned in SetupBaseCameras, so it is null until Initialize has run.
        /// </summary>
        public IsometricViewCameraItem IsometricViewCameraItem { get; private set; }
        /// <summary>
        /// The subject starts at Back, so a new subscriber gets the current view type at once; only
        /// SetupCameraType pushes new values, so cycling through the event handlers leaves
        /// CurrentIsometricViewType unchanged.
        /// </summary>
        public IObservable<IsometricViewType> OnIsoCameraViewChangeObservable => _onIsoCameraViewChangeSubject.AsObservable();
        public IsometricViewType CurrentIsometricViewType => _onIsoCameraViewChangeSubject.Value;

        /// <summary>
        /// Filled by SetupBaseCameras and by the locator callbacks, so the default layout item can
        /// land here before Initialize. Type lookups use GetType() ==, so a subclass of the
        /// requested type is not matched.
        /// </summary>
        private List<ICameraItem> cameraItems;
        /// <summary>
        /// Each data component is null if its scene object is not found. SetupBaseCameras reads the
        /// isometric, flight, heatmap, hitting and chase data without checks, so those objects must
        /// exist by the time Initialize runs.
        /// </summary>
        public IsometricCameraData IsometricCametaData;
        public FlightViewCameraData FlightViewCameraData;
        public SimpleCameraData HeatmapCameraData;
        public SimpleCameraData ChaseCameraData;
        public SimpleCameraData UiCameraData;
        public SimpleCameraData DefaultLayoutCameraData;
        public SimpleCameraData HittingViewCameraData;

        /// <summary>
        /// Joined with a name below, as in "CameraSystemData/HeatmapCameraData", GameObject.Find
        /// looks for a child named HeatmapCameraData under an object named CameraSystemData; it
        /// returns only active objects.
        /// </summary>
        private const string BasePath = "CameraSystemData/";
        private const string IsometricCameraDataPath = "IsometricCameraData";
        private const string FlightViewCameraDataPath = "FlightViewCameraData";
        private const string HeatmapCameraDataPath = "HeatmapCameraData";
        private const string ChaseCameraDataPath = "ChaseCameraData";
        private const string UICameraDataPath = "UICameraData";
        private const string DefaultLayoutCameraDataPath = "DefaultLayoutCameraData";
        private const string HittingViewCameraDataPath = "HittingViewCameraData";
        
        private const string CameraUILabel = "CameraUI";
        private const string RenderTextureFlightViewStandAloneLabel = "RT_FlightView_Standalone";
        private const string RenderTextureFlightViewMobile = "RT_FlightView_Mobile";
        
        private CameraItemsFactory _cameraItemsFactory;
        private CamerasFactory _camerasFactory;
        private readonly CameraLocationCoordinator _cameraLocationCoordinator;
        private readonly IGenericSessionDataSource _sessionDataSource; 
        private readonly BehaviorSubject<IsometricViewType> _onIsoCameraViewChangeSubject = new (IsometricViewType.Back);
        /// <summary>
        /// Holds every Rx subscription made in the constructor and in Subscribe, so Dispose can end
        /// them together.
        /// </summary>
        private readonly CompositeDisposable _disposables = new ();

        private Camera _uiCameraDisplay1;
        private Camera _uiCameraDisplay2;
        private Camera _cameraDefaultLayout1;
        private Camera _cameraDefaultLayout2;
        private Camera _cameraUI;
                
        /// <summary>
        /// Cameras with lower depth draw earlier, so -10 places the hitting view camera beneath the
        /// others; that camera is also disabled.
        /// </summary>
        private const int DisabledCameraPriority = -10;

        public CamerasController(IGenericSessionDataSource sessionDataSource, CameraItemsFactory cameraItemsFactory, CamerasFactory camerasFactory, CameraLocationCoordinator cameraLocationCoordinator)
        {
            _sessionDataSource = sessionDataSource;
            _cameraItemsFactory = cameraItemsFactory;
            _camerasFactory = camerasFactory;
            _cameraLocationCoordinator = cameraLocationCoordinator;
            cameraItems = new List<ICameraItem>();
            
            // Each handler ignores a null camera, so a null emission keeps the camera stored last.
            _cameraLocationCoordinator.GetCamera("UICameraDisplay1")
                .Subscribe(OnUICamera1Received).AddTo(_disposables);
            
            _cameraLocationCoordinator.GetCamera("UICameraDisplay2")
                .Subscribe(OnUICamera2Received).AddTo(_disposables);
            
            _cameraLocationCoordinator.GetCamera("CameraDefaultLayout1")
                .Subscribe(OnCameraDefaultLayout1Received).AddTo(_disposables);
            
            _cameraLocationCoordinator.GetCamera("CameraDefaultLayout2")
                .Subscribe(OnCameraDefaultLayout2Received).AddTo(_disposables);

            var isoCamData = GameObject.Find(BasePath + IsometricCameraDataPath);
            IsometricCametaData = isoCamData != null ? isoCamData.GetComponent<IsometricCameraData>() : null;
            
            var flightViewCamData = GameObject.Find(BasePath + FlightViewCameraDataPath);
            FlightViewCameraData = flightViewCamData != null ? flightViewCamData.GetComponent<FlightViewCameraData>() : null;
            
            var heatmapCamData = GameObject.Find(BasePath + HeatmapCameraDataPath);
            HeatmapCameraData = heatmapCamData != null ? heatmapCamData.GetComponent<SimpleCameraData>() : null;
            
            var chaseCamData = GameObject.Find(BasePath + ChaseCameraDataPath);
            ChaseCameraData = chaseCamData != null ? chaseCamData.GetComponent<SimpleCameraData>() : null;
            
            var uiCamData = GameObject.Find(BasePath + UICameraDataPath);
            UiCameraData = uiCamData != null ? uiCamData.GetComponent<SimpleCameraData>() : null;
            
            var defaultLayoutCamData = GameObject.Find(BasePath + DefaultLayoutCameraDataPath);
            DefaultLayoutCameraData = defaultLayoutCamData != null ? defaultLayoutCamData.GetComponent<SimpleCameraData>() : null;
            
            var hittingViewCamData = GameObject.Find(BasePath + HittingViewCameraDataPath);
            HittingViewCameraData = hittingViewCamData != null ? hittingViewCamData.GetComponent<SimpleCameraData>() : null;
            
            // After the lookups: a UI camera the locator already holds arrives at once, and its
            // handler parents it under UiCameraData.
            _cameraLocationCoordinator.GetCamera("OG_CameraUI")
                .Subscribe(OnOGCameraUIReceived).AddTo(_disposables);
            
            // Subscribed here rather than in Subscribe, so requests are answered even before
            // Initialize; Unsubscribe removes it.
            EventManager.Instance.GetEvent<GetCameraController>().simpleEvent += SetCameraController;
        }
        /// <summary>
        /// Base items must exist before Subscribe, because handlers such as the report and chase
        /// ones look items up in cameraItems and use the result directly.
        /// </summary>
        public void Initialize()
        {
            SetupBaseCameras();
            Subscribe();
        }

        /// <summary>
        /// Ends the Rx subscriptions first, then removes the event handlers, including the one
        /// added in the constructor.
        /// </summary>
        public void Dispose()
        {
            _disposables?.Dispose();
            Unsubscribe();
        }
        
        private void OnUICamera1Received(Camera camera)
        {
            if (camera == null) return;
            _uiCameraDisplay1 = camera;
        }
        
        private void OnUICamera2Received(Camera camera)
        {
            if (camera == null) return;
            
            _uiCameraDisplay2 = camera;
        }

        /// <summary>
        /// Each non-null camera received builds, initializes and appends a new
        /// DefaultViewCameraItem; nothing removes an earlier one.
        /// </summary>
        private void OnCameraDefaultLayout1Received(Camera camera)
        {
            if (camera == null) return;
            _cameraDefaultLayout1 = camera;
            var defaultViewCameraItem = (DefaultViewCameraItem)_cameraItemsFactory.Create(typeof(DefaultViewCameraItem));
            defaultViewCameraItem.AddCamera(_cameraDefaultLayout1, this);
            defaultViewCameraItem.Initialize();
            cameraItems.Add(defaultViewCameraItem);
        }
        private void OnCameraDefaultLayout2Received(Camera camera)
        {
            if (camera == null) return;
            
            _cameraDefaultLayout2 = camera;
        }

        private void OnOGCameraUIReceived(Camera camera)
        {
            if (camera == null) return;
            
            _cameraUI = camera;
            _cameraUI.transform.SetParent(UiCameraData.cameraParent);
            // Unlike the default view item, this item is added without an Initialize call.
            var cameraUiItem = (UiCameraItem)_cameraItemsFactory.Create(typeof(UiCameraItem));
            cameraUiItem.AddCamera(_cameraUI, this);
            cameraItems.Add(cameraUiItem);
        }
        
        private void Subscribe()
        {
            // DelayFrame(1) passes each comparison group to the items one frame after it is
            // published. ObserveOnMainThread moves flight-end notices onto Unity's main thread,
            // where camera objects may be touched.
            _sessionDataSource.OnShotGroupsForComparisonObservable.DelayFrame(1).Subscribe(HandleComparisonOfShotGroups).AddTo(_disposables);
            Flight.FlightSimulation.OnFlightEndedObservable.ObserveOnMainThread().Subscribe(HandleOnEnablePhysicsOnChaseCam).AddTo(_disposables);

            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += UpdateColorTheme;
            
            EventManager.Instance.GetEvent<OnLoadSceneEvent>().simpleEvent += RenderCameras;
            // The same event drives two handlers: its plain form always steps forward, while its
            // bool form steps forward on true and back on false.
            EventManager.Instance.GetEvent<OnIsometricCameraChangedEvent>().simpleEvent += SelectNextCameraType;
            EventManager.Instance.GetEvent<OnIsometricCameraChangedEvent>().boolEvent += CycleCameraType;
            EventManager.Instance.GetEvent<OnShowIsometricCameraChaseFlight>().boolEvent += BlockRenderWhileShowChaseCamera;
            EventManager.Instance.GetEvent<OnChaseCameraMoveSimulation>().shotSimulationEvent += SimulateShotOnChaseCamera;
            EventManager.Instance.GetEvent<OnActivateChaseForMainScreen>().boolEvent += HandleOnActivateChaseForMainScreen;
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += HandleOnOpenReports;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += HandleOnCloseReports;
        }

        /// <summary>
        /// Mirrors Subscribe and also drops the constructor's GetCameraController handler; the Rx
        /// subscriptions are left to _disposables.
        /// </summary>
        private void Unsubscribe()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= UpdateColorTheme;
            
            EventManager.Instance.GetEvent<OnLoadSceneEvent>().simpleEvent -= RenderCameras;
            EventManager.Instance.GetEvent<OnIsometricCameraChangedEvent>().simpleEvent -= SelectNextCameraType;
            EventManager.Instance.GetEvent<OnIsometricCameraChangedEvent>().boolEvent -= CycleCameraType;
            EventManager.Instance.GetEvent<OnShowIsometricCameraChaseFlight>().boolEvent -= BlockRenderWhileShowChaseCamera;
            EventManager.Instance.GetEvent<OnChaseCameraMoveSimulation>().shotSimulationEvent -= SimulateShotOnChaseCamera;
            EventManager.Instance.GetEvent<OnActivateChaseForMainScreen>().boolEvent -= HandleOnActivateChaseForMainScreen;
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= HandleOnOpenReports;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= HandleOnCloseReports;
            EventManager.Instance.GetEvent<GetCameraController>().simpleEvent -= SetCameraController;
        }

        /// <summary>
        /// Answers a GetCameraController request by publishing this controller through the
        /// SetCameraController event.
        /// </summary>
        private void SetCameraController()
        {
            EventManager.Instance.InvokeObject<SetCameraController>(this);
        }

        public void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            // A null group set is ignored, and null list entries are skipped.
            if(shotGroupsForComparison == null) return;
            
            cameraItems.ForEach(x => x?.HandleComparisonOfShotGroups(shotGroupsForComparison));
        }

        private void BlockRenderWhileShowChaseCamera(bool isOnFlight)
        {
            // ToList snapshots the filtered items so that List.ForEach can run; each match is cast
            // to IIsometricCamera, which throws if the item does not implement it.
            cameraItems.Where(x => x.GetType() == typeof(IsometricViewCameraItem)).ToList()
                .ForEach(x => ((IIsometricCamera)x).BlockRenderWhileShowChaseCamera(isOnFlight));
        }

        private void SelectNextCameraType()
        {
            cameraItems.Where(x => x.GetType() == typeof(IsometricViewCameraItem)).ToList()
                .ForEach(x => ((IIsometricCamera)x).SelectNextCameraType());
        }
        
        /// <summary>
        /// Any T compiles, but each matching item is cast to IIsometricCamera, so T must be an item
        /// type that implements it or InvalidCastException is thrown; no match means no call.
        /// </summary>
        public void SelectNextCameraType<T>()
        {
            cameraItems.Where(x => x.GetType() == typeof(T)).ToList()
                .ForEach(x => ((IIsometricCamera)x).SelectNextCameraType());
        }

        private void SelectPreviousCameraType()
        {
            cameraItems.Where(x => x.GetType() == typeof(IsometricViewCameraItem)).ToList()
                .ForEach(x => ((IIsometricCamera)x).SelectPreviousCameraType()); 
        }

        /// <summary>
        /// The items switch first and the subject is updated afterwards, so observers of
        /// OnIsoCameraViewChangeObservable see the new type only once the cameras have changed.
        /// </summary>
        public void SetupCameraType(IsometricViewType type)
        {
            cameraItems.Where(x => x.GetType() == typeof(IsometricViewCameraItem)).ToList()
                .ForEach(x => ((IIsometricCamera)x).SetCamera(type));
            
            _onIsoCameraViewChangeSubject.OnNext(type);
        }

        private void RespondToUnitChange(UnitSystem system)
        {
            cameraItems.ForEach(x => x?.RespondToUnitChange(system));
        }

        /// <summary>
        /// Also runs on every OnLoadSceneEvent; each item renders itself.
        /// </summary>
        public void RenderCameras()
        {
            cameraItems.ForEach(x => x?.Render());
        }
        
        public void RenderCameras<T>()
        {
            cameraItems.Where(x => x.GetType() == typeof(T)).ToList()
                .ForEach(x => x?.Render());
        }

        /// <summary>
        /// Takes the first isometric item; if none exists yet, as before Initialize, the cast value
        /// is null and the call throws NullReferenceException. The two methods below do the same
        /// lookup.
        /// </summary>
        public IsometricViewType GetIsometricCameraType()
        {
            var camItem = (IIsometricCamera)cameraItems.FirstOrDefault(x => x.GetType() == typeof(IsometricViewCameraItem));
            return camItem.GetCameraType();
        }

        public void EnableIsometricCameraUntil(System.Func<bool> checkFlight)
        {
            var camItem = (IIsometricCamera)cameraItems.FirstOrDefault(x => x.GetType() == typeof(IsometricViewCameraItem));
            camItem.EnableCameraUntil(checkFlight);
        }
        
        public float GetIsometricOrthographicSize(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            var camItem = (IIsometricCamera)cameraItems.FirstOrDefault(x => x.GetType() == typeof(IsometricViewCameraItem));
            return camItem.GetOrthographicSize(shotGroupsForComparison);
        }
        
        /// <summary>
        /// Reads the UI camera for display 1, which stays null until the locator supplies a
        /// non-null camera.
        /// </summary>
        public float GetOrthographicSize()
        {
            return _uiCameraDisplay1.orthographicSize;
        }

        public void UpdateColorTheme()
        {
            cameraItems.ForEach(x => x.SetColorTheme());
        }
        
        private void CycleCameraType(bool forward)
        {
            if (forward)
            {
                SelectNextCameraType();
            }
            else
            {
                SelectPreviousCameraType();
            }
        }

        /// <summary>
        /// The chase handlers go through GetCamerasByType, which yields null when no chase item
        /// exists.
        /// </summary>
        private void SimulateShotOnChaseCamera(float azimut, bool isRealtime)
        {
            GetCamerasByType<ChaseViewCameraItem>().SimulateShot(azimut, isRealtime);
        }
        
        private void HandleOnActivateChaseForMainScreen(bool isOn)
        {
            GetCamerasByType<ChaseViewCameraItem>().IsChaseCameraForMainScreenEnabled = isOn;
        }
        
        /// <summary>
        /// Any flight end marks the chase item's shot as hit; the shot itself is not read.
        /// </summary>
        private void HandleOnEnablePhysicsOnChaseCam(IShot shot)
        {
            GetCamerasByType<ChaseViewCameraItem>().ShotHit = true;
        }
        
        /// <summary>
        /// Opening reports switches the isometric item to its report render texture, and closing
        /// switches it back.
        /// </summary>
        private void HandleOnOpenReports()
        {
            GetCamerasByType<IsometricViewCameraItem>().SwitchReportRenderTexture(true);
        }
        
        private void HandleOnCloseReports()
        {
            GetCamerasByType<IsometricViewCameraItem>().SwitchReportRenderTexture(false);
        }

        /// <summary>
        /// Returns the first item whose runtime type is exactly T, cast through object so that any
        /// T compiles. With no match it returns null for a reference type, and an item not
        /// convertible to T throws InvalidCastException.
        /// </summary>
        public T GetCamerasByType<T>()
        {
            return (T)(object)cameraItems.FirstOrDefault(x => x.GetType() == typeof(T));          
        }
        
        private void SetupBaseCameras()
        {
            // Items are appended in this order: isometric, flight view, heatmap, hitting view,
            // chase. Only the isometric and chase items get Initialize.
            IsometricViewCameraItem = (IsometricViewCameraItem)_cameraItemsFactory.Create(typeof(IsometricViewCameraItem));
           
            IsometricViewCameraItem.AddCamera(_camerasFactory.Create(IsometricCametaData.CameraPrefab, IsometricCametaData.CameraParent), this);
            IsometricViewCameraItem.Initialize();
            cameraItems.Add(IsometricViewCameraItem);
            
            var flightViewCameraItem = (FlightViewCameraItem)_cameraItemsFactory.Create(typeof(FlightViewCameraItem));
            // The flight view item takes two cameras, a top one and a side one, both under the
            // same parent.
            flightViewCameraItem.SetCameras(
                _camerasFactory.Create(FlightViewCameraData.topFlightViewCameraPrefab, FlightViewCameraData.cameraParent),
                _camerasFactory.Create(FlightViewCameraData.sideFlightViewCameraPrefab, FlightViewCameraData.cameraParent), this);
            cameraItems.Add(flightViewCameraItem);
            
            var heatmapCameraItem = (HeatmapViewCameraItem)_cameraItemsFactory.Create(typeof(HeatmapViewCameraItem));
            heatmapCameraItem.AddCamera(_camerasFactory.Create(HeatmapCameraData.cameraPrefab, HeatmapCameraData.cameraParent), this);
            cameraItems.Add(heatmapCameraItem);
            
            var hittingViewCameraItem = (HittingViewCameraItem)_cameraItemsFactory.Create(typeof(HittingViewCameraItem));
            hittingViewCameraItem.AddCamera(_camerasFactory.Create(HittingViewCameraData.cameraPrefab, HittingViewCameraData.cameraParent), this);
            cameraItems.Add(hittingViewCameraItem);
            // The hitting view camera starts disabled at the low depth, but its item stays in
            // cameraItems and still receives fan-out calls such as Render.
            hittingViewCameraItem.GetCamera().depth = DisabledCameraPriority;
            hittingViewCameraItem.GetCamera().enabled = false;
            
            var chaseViewCameraItem = (ChaseViewCameraItem)_cameraItemsFactory.Create(typeof(ChaseViewCameraItem));
            chaseViewCameraItem.AddCamera(_camerasFactory.Create(ChaseCameraData.cameraPrefab, ChaseCameraData.cameraParent), this);
            chaseViewCameraItem.Initialize();
            cameraItems.Add(chaseViewCameraItem);
        }
    }
}
