/*
 * Renders report screenshots of the tags, flight, club and isometric views and returns them as
 * image bytes from ScreenshotController. Each capture activates _defaultView or _tagsView, builds
 * or fills the needed view, and crops a rect of the screenshot render texture. Report events
 * bracket the work. On report open it records the camera type, whether the iso camera is enabled,
 * and the overlay toggles. On generation start it forces the overlays on, and on generation end it
 * restores them. SetIsometricViewState points the isometric camera at _screenshotIsoTexture, and
 * RestoreIsometricViewState puts back the texture cached by InitializeAsync. The async variants
 * wait between steps, while the sync ones capture within the same call.
 */
using Zenlanix.EventSystem;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.Components.FlightView;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Reports;
using Zenlanix.Tags;
using Zenlanix.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Zenlanix.Extensions;
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;


namespace Zenlanix.Screenshots
{
    
    /// <summary>
    /// Fulfils the project's IInitializable through InitializeAsync, which only caches the
    /// isometric camera's original target texture.
    /// </summary>
    public class ScreenshotViewController : MonoBehaviour, Zenlanix.Tools.IInitializable 
    {
        /// <summary>
        /// Passed unchanged to ClubReportScreen.SetupForReport; this class never branches on it.
        /// </summary>
        public enum ClubViewDetails
        {
            Standard,
            BallOnly,
            All
        }
        
        [SerializeField] GameObject _defaultView;
        [SerializeField] GameObject _tagsView;
        /// <summary>
        /// Parent whose children are the tag entries; they are removed before each tags capture so
        /// entries from a previous shot group do not remain.
        /// </summary>
        [SerializeField] GameObject _tagsContent;
        /// <summary>
        /// Texture the isometric camera renders into during captures; RestoreIsometricViewState
        /// swaps _originalIsoTexture back in.
        /// </summary>
        [SerializeField] RenderTexture _screenshotIsoTexture;
        [SerializeField] ScreenshotController _screenshotController;

        ApexGridRenderingSystem _apexSystem;
        BallMarkerRenderingSystem _ballMarkerSystem;
        CamerasController _camerasController;
        DistanceMarkerRenderingSystem _distanceSystem;
        EllipseRenderingSystem _ellipseSystem;
        HeatmapController _heatmapController;
        LineRenderingSystem _lineRenderingSystem;
        /// <summary>
        /// Holds null until InitializeAsync runs, and RestoreIsometricViewState assigns it back to
        /// the isometric camera.
        /// </summary>
        RenderTexture _originalIsoTexture;
        LayoutContainerComponent.ViewFactory _viewFactory;
        ViewLibrary _viewLibrary;

        readonly Vector2 RectSizeIOS = new Vector2(720, 580);
        readonly Vector2 RectSizePC = new Vector2(764, 864);

        readonly Vector2 RectPositionIOS = new Vector2(580, 500);
        readonly Vector2 RectPositionPC = new Vector2(578, 0);

        /// <summary>
        /// Milliseconds. The async isometric capture waits 20 so traces can appear; the other async
        /// captures wait DelayTime or a literal 200.
        /// </summary>
        const int DelayAppearanceOfTraces = 20;
        const int DelayTime = 100;
        
        /// <summary>
        /// Report-open snapshot: prevType and the _prev flags are written in HandleReportOpen and
        /// read back in RestoreIsometricViewState when generation ends.
        /// </summary>
        IsometricViewType prevType;
        bool _prevDistance = false;
        bool _prevTracers = false;
        bool _prevElipses = false;
        bool _prevApex = false;
        /// <summary>
        /// Defaults to true, so if generation ends with no report open before it, restore leaves
        /// the camera enabled.
        /// </summary>
        bool _prevIsoCamEnabled = true;
        
        /// <summary>
        /// Zenject fills these dependencies; the line renderer is the one bound under the Isometric
        /// id, whose line opacity the captures change.
        /// </summary>
        [Inject] 
        void Constructor(
            LayoutContainerComponent.ViewFactory viewFactory,
            [Inject(Id = FSXInstaller.LineRenderingSystemType.Isometric)] LineRenderingSystem lineRenderingSystem,
            EllipseRenderingSystem ellipseSystem,
            ApexGridRenderingSystem apexSystem, 
            BallMarkerRenderingSystem ballMarkerSystem, 
            DistanceMarkerRenderingSystem distanceSystem,
            CamerasController camerasController,
            ViewLibrary viewLibrary,
            HeatmapController heatmapController)
        {
            _viewFactory = viewFactory;
            _lineRenderingSystem = lineRenderingSystem;
            _ellipseSystem = ellipseSystem;
            _apexSystem = apexSystem;
            _ballMarkerSystem = ballMarkerSystem;
            _distanceSystem = distanceSystem;
            _camerasController = camerasController;
            _viewLibrary = viewLibrary;
            _heatmapController = heatmapController;
        }

        /// <summary>
        /// Runs the project's null check over the serialized fields whenever inspector values
        /// change in the editor.
        /// </summary>
        void OnValidate() => this.CheckForSerializeFieldNulls();

        /// <summary>
        /// Subscribes here and unsubscribes in OnDestroy with the same handlers, so a destroyed
        /// controller no longer receives report events.
        /// </summary>
        void Awake()
        {
            EventManager.Instance.GetEvent<OnReportGenerationEvent>().boolEvent += HandleReportGenerationStartAndEnd;
            
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += HandleReportOpen;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += HandleReportClose;
        }

        void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnReportGenerationEvent>().boolEvent -= HandleReportGenerationStartAndEnd;
            
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= HandleReportOpen;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= HandleReportClose;
        }

        /// <summary>
        /// Must run before any restore: it caches the texture the isometric camera normally renders
        /// to, which RestoreIsometricViewState puts back after captures.
        /// </summary>
        public void InitializeAsync()
        {
            _originalIsoTexture = _camerasController.IsometricCametaData.IsometricRenderTexture;
        }

        public async Task<byte[]> TakeTagsViewScreenshotAsync(ShotGroup shotGroup, ImageType imageType)
        {
            // Only the tags view is shown, so the crop captures tag content and not the default
            // view.
            _defaultView.SetActive(false);
            _tagsView.SetActive(true);

            // Destroy defers removal to the end of the frame, which is why a wait follows before
            // the new shot group fills the content.
            foreach (Transform item in _tagsContent.transform)
            {
                Destroy(item.gameObject);
            }
            await Task.Delay(DelayTime);
            _tagsView.GetComponent<TagController>().SetShotGroup(shotGroup);
            // Second wait lets the newly filled tag entries update before the capture.
            await Task.Delay(DelayTime);
            
            // With the PC values the crop starts at (578, 0) and measures 764 by 864, covering x
            // 578 to 1342.
            Rect rect = new Rect(RectPositionPC, RectSizePC);

            return _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);
        }

        /// <summary>
        /// Instantiates the flight view prefab under _defaultView in reporting mode, prepares
        /// isometric state, opens the flight view for the shot groups, captures the whole render
        /// texture, then destroys the view and resets the flight renderer.
        /// </summary>
        public async Task<byte[]> TakeFlightViewScreenshotAsync(ShotGroupDataModel.ShotGroupsForComparison shotGroups, ImageType imageType)
        {
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            var flightView = _viewLibrary.GetView(SystemGuids.FlightViewString).GetViewPrefab;

            var newView = _viewFactory.Create(flightView, _defaultView.transform);
            
            // Moving the new view to the last sibling draws it on top of the other children of
            // _defaultView.
            newView.transform.SetAsLastSibling();
            
            newView.GetComponent<FlightViewViewer>().IsReporting = true;

            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            // Full-texture crop: for example, a 1920 by 1080 render texture yields Rect(0, 0,
            // 1920, 1080).
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));

                var flightRect = newView.GetComponent<RectTransform>();

                flightRect.position = _defaultView.transform.position;
                
                flightRect.rect.Set(0, 0, 1920, 1080);
                
            await Task.Delay(DelayTime);

            // Reapplies the current isometric type, so the flight capture keeps whichever
            // isometric angle was active.
            _camerasController.SetupCameraType(_camerasController.GetIsometricCameraType());
            SetIsometricViewState(shotGroups, out bool disabledIsoCam);

            await Task.Delay(200);
            
            // Precondition: the scene holds a FlightViewRender, since the lookup result is used
            // without a check.
            FlightViewRender flightViewRender = FindObjectOfType<FlightViewRender>();
            flightViewRender.OpenFlightViewForReports(shotGroups);
            
            await Task.Delay(DelayTime);
            
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);

            // The view is destroyed at once, before ResetView, so none of it remains for a
            // following capture.
            DestroyImmediate(newView);
            
            flightViewRender.ResetView();
            
            return bytes;
        }

        public async Task<byte[]> TakeClubViewSummaryScreenshotAsync(List<ShotGroup> shotGroups, ImageType imageType, ClubViewDetails clubViewDetails)
        {
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            var clubView = _viewLibrary.GetView(SystemGuids.ClubViewGuid).GetViewPrefab;

            var newView = _viewFactory.Create(clubView, _defaultView.transform);
            
            newView.transform.SetAsLastSibling();
            
            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));
            
            // Worked crop: xMax 1920, xMin 0, yMax 880 and yMin 200 give x 0, y 200, width 1920
            // and height 680, a horizontal band of the texture.
            rect.xMax = 1920;
            rect.xMin = 0;
            rect.yMax = 880;
            rect.yMin = 200;
            
            var clubRect = newView.GetComponent<RectTransform>();

            clubRect.position = _defaultView.transform.position;
                
            clubRect.rect.Set(0, 0, 1920, 1080);

            // Fills the screen with the shot groups, then applies the detail level chosen by the
            // caller.
            newView.GetComponent<ClubReportScreen>().SetSummaryView(shotGroups);
            newView.GetComponent<ClubReportScreen>().SetupForReport(clubViewDetails);

            // Fixed 200 ms wait before capture so the populated club screen has time to draw.
            await Task.Delay(200);
            
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);
            
            // Club face ellipses are reset while the view still exists; after DestroyImmediate its
            // components can no longer be reached.
            newView.GetComponent<ClubReportScreen>().ClubFaceView.ResetEllipses();

            DestroyImmediate(newView);
            
            return bytes;
        }
        public async Task<byte[]> TakeClubViewDetailsScreenshotAsync(ImageType imageType, ShotGroup shotGroup, ClubViewDetails clubViewDetails)
        {
            // LogInc marks four stages in the same colour: entry, after setup, after the wait and
            // after cleanup.
            this.LogInc(LogColors.LAWN_GREEN);
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            var clubView = _viewLibrary.GetView(SystemGuids.ClubViewGuid).GetViewPrefab;

            var newView = _viewFactory.Create(clubView, _defaultView.transform);
            
            newView.transform.SetAsLastSibling();

            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));
            
            // Same layout as the summary capture, but yMin 100 gives a taller crop of 1920 by 780
            // starting at y 100.
            rect.xMax = 1920;
            rect.xMin = 0;
            rect.yMax = 880;
            rect.yMin = 100;

            newView.GetComponent<ClubReportScreen>().SetDetailsView(shotGroup);
            newView.GetComponent<ClubReportScreen>().SetupForReport(clubViewDetails);
            
            this.LogInc(LogColors.LAWN_GREEN);
            
            await Task.Delay(200);
            this.LogInc(LogColors.LAWN_GREEN);
            
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);

            newView.GetComponent<ClubReportScreen>().ClubFaceView.ResetEllipses();

            DestroyImmediate(newView);
            this.LogInc(LogColors.LAWN_GREEN);
            
            return bytes;
        }
        /// <summary>
        /// The camera type is set first so that SetIsometricViewState applies its offset to a
        /// freshly set up camera.
        /// </summary>
        public async Task<byte[]> TakeIsometricViewScreenshotAsync(ShotGroupDataModel.ShotGroupsForComparison shotGroups, ImageType imageType, IsometricViewType isometricViewType)
        {
            _camerasController.SetupCameraType(isometricViewType);
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            IsometricViewCameraItem camItem = _camerasController.GetCamerasByType<IsometricViewCameraItem>();
            // Target mode is turned off for the capture and turned back on before returning.
            camItem.TargetModeIsOn = false;
            // Resets the overlay for these shot groups before the short wait;
            // SetIsometricViewState then applies the comparison.
            FindObjectOfType<IsometricViewOverlayComponent>().ResetForReports(shotGroups);
            
            // A 20 ms wait lets traces appear before state is set and the cameras render.
            await Task.Delay(DelayAppearanceOfTraces);

            SetIsometricViewState(shotGroups, out bool disabledIsoCam);

            // Rendering happens after every state change above, so the captured texture includes
            // them.
            _camerasController.RenderCameras();

            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);
            
            camItem.TargetModeIsOn = true;
            
            return bytes;
        }
        /// <summary>
        /// Same-frame counterpart of the isometric capture: no wait, and it also turns tracers on
        /// through OnToggleTracersEvent before preparing the view.
        /// </summary>
        public byte[] TakeIsometricViewScreenshot(ShotGroupDataModel.ShotGroupsForComparison shotGroups, ImageType imageType, IsometricViewType isometricViewType)
        {
            
            
            _camerasController.SetupCameraType(isometricViewType);

            EventManager.Instance.InvokeBool<OnToggleTracersEvent>(true);
            
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            IsometricViewCameraItem camItem = _camerasController.GetCamerasByType<IsometricViewCameraItem>();
            camItem.TargetModeIsOn = false;
            FindObjectOfType<IsometricViewOverlayComponent>().ResetForReports(shotGroups);

            SetIsometricViewState(shotGroups, out bool disabledIsoCam);

            _camerasController.RenderCameras();

            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);
            
            camItem.TargetModeIsOn = true;
            
            return bytes;
        }


        /// <summary>
        /// Driven by OnReportGenerationEvent. False means generation is starting and forces
        /// distance markers, ellipses and the apex grid on. True means it has ended and restores
        /// the state saved on report open.
        /// </summary>
        void HandleReportGenerationStartAndEnd(bool isEnded)
        {
            if (isEnded == false)
            {
                EventManager.Instance.InvokeBool<OnToggleDistanceMarkersEvent>(true);
                EventManager.Instance.InvokeBool<OnToggleEllipsesEvent>(true);
                EventManager.Instance.InvokeBool<OnToggleApexGridEvent>(true);
                return;
            }

            // This passes whether the camera was disabled when reports opened, before capture.
            bool disabledIsoCam = !_prevIsoCamEnabled;
            
            RestoreIsometricViewState(disabledIsoCam);
        }
        
        /// <summary>
        /// Must run before generation ends, because restore reads the camera type and flags saved
        /// here; it also raises the static GeneratingReport flag.
        /// </summary>
        void HandleReportOpen()
        {
            LineRenderingSystem.GeneratingReport = true;
            prevType = _camerasController.GetIsometricCameraType();
            // Remembers whether the isometric camera was enabled, because SetIsometricViewState
            // turns it on for captures.
            _prevIsoCamEnabled = _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().enabled;
            
            _prevDistance = _distanceSystem.ShowMarkers;
            _prevTracers = _heatmapController.IsCompareActive;
            _prevElipses = _ellipseSystem._compareMode;
            _prevApex = _apexSystem.ShowGrid;
        }

        /// <summary>
        /// Only clears the report flag; camera and overlay state are restored by the generation-end
        /// path.
        /// </summary>
        void HandleReportClose()
        {
            LineRenderingSystem.GeneratingReport = false;
        }

        /// <summary>
        /// Prepares the isometric camera for a capture; the static GeneratingReport flag is raised
        /// around the setup calls and lowered before returning.
        /// </summary>
        void SetIsometricViewState(ShotGroupDataModel.ShotGroupsForComparison shotGroups, out bool disabledIsoCam)
        {
            LineRenderingSystem.GeneratingReport = true;
            
            // All lines go to full opacity for the capture; RestoreIsometricViewState sets this
            // back to false.
            _lineRenderingSystem.SetFullOpacityOnAllLines(true);

            _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().targetTexture = _screenshotIsoTexture;

            FindObjectOfType<IsometricViewOverlayComponent>().HandleComparisonOfShotGroups(shotGroups);

            // Reports through disabledIsoCam whether the camera was off, then turns it on so it
            // renders into the screenshot texture.
            disabledIsoCam = !_camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().enabled;

            if (disabledIsoCam)
            {
                _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().enabled = true;
            }

            // Must run after the target texture is set. The position offsets stack on each call,
            // so each capture resets the camera with SetupCameraType first, and restore does so
            // with prevType.
            AdjustIsometricScreenshot();

            // The camera controller and ball markers receive the same comparison groups as the
            // overlay above.
            _camerasController.HandleComparisonOfShotGroups(shotGroups);
            _ballMarkerSystem.HandleComparisonOfShotGroups(shotGroups);
            
            LineRenderingSystem.GeneratingReport = false;
        }

        /// <summary>
        /// Reverses SetIsometricViewState: normal opacity, camera disabled again if it was off,
        /// original texture, saved camera type, and overlay toggles from report open.
        /// </summary>
        void RestoreIsometricViewState(bool disabledIsoCam)
        {
            _lineRenderingSystem.SetFullOpacityOnAllLines(false);
            
            if (disabledIsoCam)
            {
                _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().enabled = false;
            }

            _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().targetTexture = _originalIsoTexture;
            _camerasController.SetupCameraType(prevType);

            // Overlay toggles return to the values saved in HandleReportOpen.
            EventManager.Instance.InvokeBool<OnToggleDistanceMarkersEvent>(_prevDistance);
            EventManager.Instance.InvokeBool<OnToggleEllipsesEvent>(_prevElipses);
            EventManager.Instance.InvokeBool<OnToggleApexGridEvent>(_prevApex);
        }

        /// <summary>
        /// Shifts the isometric camera by a fixed offset per view type; for example, Overhead moves
        /// it 120 units down along y. Any other type gets no offset, and the apex grid turned on
        /// first is switched off again.
        /// </summary>
        void AdjustIsometricScreenshot()
        {
            EventManager.Instance.InvokeBool<OnToggleApexGridEvent>(true);
            

            switch(_camerasController.GetIsometricCameraType())
            {
                case IsometricViewType.Isometric:
                    _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().transform.position += new Vector3(-10.0f, -10.0f, 10.0f);
                    break;
                    
                case IsometricViewType.Overhead:
                    _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().transform.position += new Vector3(0.0f, -120.0f, 0.0f);
                    break;

                case IsometricViewType.Side:
                    _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera().transform.position += new Vector3(0.0f, 0.0f, -30.0f);
                    break;
                default: 
                    EventManager.Instance.InvokeBool<OnToggleApexGridEvent>(false);
                    break;
            }
        }
        
        
                /// <summary>
                /// Same-frame variant of the details capture, with identical setup and crop (x 0, y
                /// 100, 1920 by 780) but no wait before capturing.
                /// </summary>
                public byte[] TakeClubViewDetailsScreenshot(ImageType imageType, ShotGroup shotGroup, ClubViewDetails clubViewDetails)
        {
            this.LogInc(LogColors.LAWN_GREEN);
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            var clubView = _viewLibrary.GetView(SystemGuids.ClubViewGuid).GetViewPrefab;

            var newView = _viewFactory.Create(clubView, _defaultView.transform);
            
            newView.transform.SetAsLastSibling();

            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));
            
            rect.xMax = 1920;
            rect.xMin = 0;
            rect.yMax = 880;
            rect.yMin = 100;

            newView.GetComponent<ClubReportScreen>().SetDetailsView(shotGroup);
            newView.GetComponent<ClubReportScreen>().SetupForReport(clubViewDetails);
            
            this.LogInc(LogColors.LAWN_GREEN);
            
            this.LogInc(LogColors.LAWN_GREEN);
            
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);

            newView.GetComponent<ClubReportScreen>().ClubFaceView.ResetEllipses();

            DestroyImmediate(newView);
            this.LogInc(LogColors.LAWN_GREEN);
            
            return bytes;
        }
        public byte[] TakeTagsViewScreenshot(ShotGroup shotGroup, ImageType imageType)
        {
            _defaultView.SetActive(false);
            _tagsView.SetActive(true);

            // Old tag entries are removed at once, so they are gone before this same-frame
            // capture.
            for (int i = _tagsContent.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(_tagsContent.transform.GetChild(i).gameObject);
            }
            _tagsView.GetComponent<TagController>().SetShotGroup(shotGroup);
            
            Rect rect = new Rect(RectPositionPC, RectSizePC);

            return _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);
        }
        
                /// <summary>
                /// Same-frame summary capture using the 1920 by 680 crop starting at y 200, with no
                /// wait.
                /// </summary>
                public byte[] TakeClubViewSummaryScreenshot(List<ShotGroup> shotGroups, ImageType imageType, ClubViewDetails clubViewDetails)
        {
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            var clubView = _viewLibrary.GetView(SystemGuids.ClubViewGuid).GetViewPrefab;

            var newView = _viewFactory.Create(clubView, _defaultView.transform);
            
            newView.transform.SetAsLastSibling();
            
            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));
            
            rect.xMax = 1920;
            rect.xMin = 0;
            rect.yMax = 880;
            rect.yMin = 200;
            
            var clubRect = newView.GetComponent<RectTransform>();

            clubRect.position = _defaultView.transform.position;
                
            clubRect.rect.Set(0, 0, 1920, 1080);

            newView.GetComponent<ClubReportScreen>().SetSummaryView(shotGroups);
            newView.GetComponent<ClubReportScreen>().SetupForReport(clubViewDetails);
            
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);
            
            newView.GetComponent<ClubReportScreen>().ClubFaceView.ResetEllipses();

            DestroyImmediate(newView);
            
            return bytes;
        }
        /// <summary>
        /// Same-frame flight capture with no waits and no camera type setup call.
        /// </summary>
        public byte[] TakeFlightViewScreenshot(ShotGroupDataModel.ShotGroupsForComparison shotGroups, ImageType imageType)
        {
            _defaultView.SetActive(true);
            _tagsView.SetActive(false);

            var flightView = _viewLibrary.GetView(SystemGuids.FlightViewString).GetViewPrefab;

            var newView = _viewFactory.Create(flightView, _defaultView.transform);
            
            newView.transform.SetAsLastSibling();
            
            newView.GetComponent<FlightViewViewer>().IsReporting = true;

            RenderTexture renderTexture = _screenshotController.GetRenderTexture();
            Rect rect = new Rect(Vector2.zero, new Vector2(renderTexture.width, renderTexture.height));

                                var flightRect = newView.GetComponent<RectTransform>();

                flightRect.position = _defaultView.transform.position;
                
                flightRect.rect.Set(0, 0, 1920, 1080);

            SetIsometricViewState(shotGroups, out bool disabledIsoCam);
            
            FlightViewRender flightViewRender = FindObjectOfType<FlightViewRender>();
            flightViewRender.OpenFlightViewForReports(shotGroups);
            
            byte[] bytes = _screenshotController.TakeScreenshot(imageType, rect, ScreenshotController.GammaCorrectionType.Half);

            DestroyImmediate(newView);
            
            flightViewRender.ResetView();
            
            return bytes;
        }
    }
}
