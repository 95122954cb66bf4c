/*
 * Tab bar for switching between the isometric, flight, table and club views, run in one of two
 * modes set by _hideView. Selecting a tab raises OnSelectViewEvent with that view's guid, records
 * index 0 to 3, highlights the matching border, updates the isometric overhead flag and shows the
 * default layout page. In overlay mode the bar sits in a LayoutContainerComponent, starts hidden,
 * and on showing re-selects the current view or the first unlocked one; otherwise it re-binds its
 * view handlers on each enable. Show and Hide also answer the open and close view-option events.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;


namespace Zenlanix.UiManagment.PageComponents
{
    public class ViewsSwitchPageComponent : OutsideClickComponent, IPageComponent
    {
        #region private serialized fields
        [SerializeField] private TabButton[] viewButtons;
        [SerializeField] private GameObject[] selectedItemsBorder;
        [SerializeField] private Button _backButton;
        [SerializeField] private bool _hideView;
        #endregion
        #region private properties
        private LayoutContainerComponent containerComponent;
        private int viewIndex;
        /// <summary>
        /// Display names that SetActiveView accepts alongside the guids; each maps to the same
        /// index as its guid.
        /// </summary>
        private const string IsometricViewName = "Isometric";
        private const string FlightViewName = "Flight";
        private const string TableViewName = "Table";
        private const string ClubViewName = "Club";
        #endregion
        #region dependencies
        private IUiManager _uiManager;
        private CamerasController _camerasController;
        private ViewLibrary _viewLibrary;
        #endregion
        #region injected variables
        [Inject]
        private void Constructor(IUiManager uiManager, CamerasController camerasController, ViewLibrary viewLibrary)
        {
            _uiManager = uiManager;
            _camerasController = camerasController;
            _viewLibrary = viewLibrary;
        }
        #endregion
        #region monobehaviour lifecylce
        private void Awake()
        {
            // These are plain delegate subscriptions, so they still fire while the bar is
            // inactive; that is how Show can reactivate it.
            var onSelectView = (EventManager.Instance.GetEvent<OnSelectViewEvent>());
            onSelectView.stringEvent += OnViewSelected;
            var onOpenViewOptions = (EventManager.Instance.GetEvent<OnOpenViewOptionsEvent>());
            onOpenViewOptions.simpleEvent += Show;
            var onCloseViewOptions = (EventManager.Instance.GetEvent<OnCloseViewOptionsEvent>());
            onCloseViewOptions.simpleEvent += Hide;
            // Opening the analysis canvas resets the bar to the isometric tab.
            var onOpenAnalysis = (EventManager.Instance.GetEvent<OnOpenAnalysisCanvasEvent>());
            onOpenAnalysis.simpleEvent += SetDefaultViewTab;
            // containerComponent is looked up only in the overlay mode, so Show and Hide guard it
            // against null, but AllowViewSwap assumes it is set.
            if (_hideView)
            {
                _backButton.OnClickAsObservable().Subscribe(_ => HideClick()).AddTo(this);
                // Overlay mode expects a LayoutContainerComponent on this object or a parent;
                // without one the next line throws NullReferenceException.
                containerComponent = GetComponentInParent<LayoutContainerComponent>();
                containerComponent.isSwappingView = false;
            }
        }

        private void OnEnable()
        {
            // In the non-overlay mode the same handlers were already added in Awake, so each
            // enable removes them before adding them again, keeping a single copy.
            if (!_hideView)
            {
                var onSelectView = (EventManager.Instance.GetEvent<OnSelectViewEvent>());
                onSelectView.stringEvent -= OnViewSelected;
                onSelectView.stringEvent += OnViewSelected;
                var onOpenViewOptions = (EventManager.Instance.GetEvent<OnOpenViewOptionsEvent>());
                onOpenViewOptions.simpleEvent -= Show;
                onOpenViewOptions.simpleEvent += Show;
                var onCloseViewOptions = (EventManager.Instance.GetEvent<OnCloseViewOptionsEvent>());
                onCloseViewOptions.simpleEvent -= Hide;
                onCloseViewOptions.simpleEvent += Hide;
            }
        }

        private void Start()
        {
            // Start selects the isometric tab, which also shows the default layout page and sets
            // the overhead flag.
            viewIndex = 0;
            SetSelectedView(viewIndex);

            if (_hideView)
            {
                // Hide clears isSwappingView, then CheckAvailableViews sets it back to true and
                // clicks the current or first unlocked tab.
                Hide();
                CheckAvailableViews();
            }
        }

        protected override void Close()
        {
            // Only the overlay bar closes on the base class's close path; the fixed bar ignores
            // it.
            if (_hideView)
            {
                base.Close();
            }
        }

        private void OnDestroy()
        {
            if (_hideView)
            {
                _backButton.onClick.RemoveListener(HideClick);
                _backButton.OnClickAsObservable().Subscribe(_ => HideClick()).Dispose();
            }

            // Unbinds all four handlers from Awake in both modes; removing a delegate that is not
            // bound does nothing.
            var onSelectView = (EventManager.Instance.GetEvent<OnSelectViewEvent>());
            onSelectView.stringEvent -= OnViewSelected;
            var onOpenViewOptions = (EventManager.Instance.GetEvent<OnOpenViewOptionsEvent>());
            onOpenViewOptions.simpleEvent -= Show;
            var onCloseViewOptions = (EventManager.Instance.GetEvent<OnCloseViewOptionsEvent>());
            onCloseViewOptions.simpleEvent -= Hide;
            var onOpenAnalysis = (EventManager.Instance.GetEvent<OnOpenAnalysisCanvasEvent>());
            onOpenAnalysis.simpleEvent -= SetDefaultViewTab;
        }
        #endregion

        #region custom methods
        private void SetDefaultViewTab()
        {
            // Goes through the same path as pressing the isometric tab, event included.
            OnSelectIsometricView();
        }
        #endregion

        #region public event handlers
        public void Show()
        {
            // A non-null container means overlay mode, where the tabs are re-checked against lock
            // state before showing.
            if (containerComponent != null)
            {
                CheckAvailableViews();
            }
            gameObject.SetActive(true);
        }
        
        public void SwitchView()
        {

        }


        public void Hide()
        {
            gameObject.SetActive(false);
            if (containerComponent != null)
            {
                containerComponent.isSwappingView = false;
            }
        }

        public void HideClick()
        {
            // Closing is delegated to the default layout page rather than hiding directly.
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().HideViewSwitch();
        }

        public void OnCloseViewOptionButtonHandler()
        {
            EventManager.Instance.Invoke<OnCloseViewOptionsEvent>();
        }

        public void OnSelectIsometricView()
        {
            // This component also listens to this event through OnViewSelected, as does
            // ViewsOptionPageComponent; the lines below set viewIndex to this tab's fixed index, 0
            // here.
            EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.IsometricViewGuid);
            viewIndex = 0;
            SetSelectedView(0);
        }

        public void OnSelectFlightView()
        {
            // Same steps as OnSelectIsometricView with index 1; the table and club handlers follow
            // with 2 and 3.
            EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.FlightViewString);
            viewIndex = 1;
            SetSelectedView(1);
        }

        public void OnSelectTableView()
        {
            EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.TableViewGuid);
            viewIndex = 2;
            SetSelectedView(2);
        }

        public void OnSelectClubView()
        {
            EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.ClubViewGuid);
            viewIndex = 3;
            SetSelectedView(3);
        }

        public void SetSelectedView(int view)
        {
            // Set the isometric camera overhead behavior
            var onSetIsometricView = EventManager.Instance.GetEvent<OnSetIsometricView>();
            // Skipped when nothing is subscribed to the flag, since invoking a null delegate would
            // throw.
            if (onSetIsometricView.boolEvent != null)
            {
                if (view == 0)
                {
                    // Only the isometric tab passes the camera's real state: true when the
                    // isometric camera is in Overhead mode.
                    var isOverhead = _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCameraType() == IsometricViewType.Overhead;
                    onSetIsometricView.boolEvent(isOverhead);
                }
                else
                {
                    // Every other view reports false.
                    EventManager.Instance.GetEvent<OnSetIsometricView>().boolEvent(false);

                    onSetIsometricView.boolEvent(false);
                }
            }

            viewIndex = view;

            // Exactly one border is shown, at index view; view 2 shows only the table border, and
            // an index past the array shows none.
            for (var i = 0; i < selectedItemsBorder.Length; i++)
            {
                selectedItemsBorder[i].SetActive(i == view);
            }

            _uiManager.ShowPage<DefaultLayoutPage>();
        }

        public void OnViewSelected(string guid)
        {
            // SetActiveView stores the resolved index in viewIndex, which SetSelectedView then
            // applies.
            SetActiveView(guid);
            SetSelectedView(viewIndex);
        }
        public void SetActiveView(string guid)
        {
            // Matching is on the returned view's name, not the guid passed in; a guid label
            // matches only if a view's name equals that guid.
            var view = _viewLibrary.GetView(guid);
            switch (view.GetName())
            {
                case IsometricViewName:
                case SystemGuids.IsometricViewGuid:
                    viewIndex = 0;
                    break;

                case FlightViewName:
                case SystemGuids.FlightViewString:
                    viewIndex = 1;
                    break;

                // A view named "Table" gives index 2.
                case TableViewName:
                case SystemGuids.TableViewGuid:
                    viewIndex = 2;
                    break;
                case ClubViewName:
                case SystemGuids.ClubViewGuid:
                    viewIndex = 3;
                    break;

                // Any other name falls back to index 0, the isometric tab.
                default:
                    viewIndex = 0;
                    break;
            }
        }
        public void AllowViewSwap(bool allow)
        {
            containerComponent.isSwappingView = allow;
        }
        public GameObject GetPage() => gameObject;
        #endregion
        #region private methods
        private void CheckAvailableViews()
        {
            // Set before the tab click below and cleared again by Hide.
            containerComponent.isSwappingView = true;
            // Locked buttons are skipped; if every button is locked, unlockedButtons is empty and
            // unlockedButtons[0] throws.
            var unlockedButtons = viewButtons.Where(button => !button.GetComponent<LockableUiComponent>().IsLocked).ToList();
            // Matches a tab's labelName against the current view's name; with no current view the
            // ?. yields null and only a tab whose labelName is null matches.
            var current = unlockedButtons.Find(x => x.labelName == containerComponent.currentView?.GetName());
            // Use the first view if the current was locked.
            if (current != null)
            {
                // Doing this Invoke, the disable and enable of background compensate the previous/current image
                current.onClick.Invoke();
            }
            else
            {
                unlockedButtons[0].onClick.Invoke();
            }
        }
        private void DisableViewOption(TabButton option)
        {
            // A failure to deactivate is logged as a Restrictions warning instead of propagating
            // to the caller.
            try
            {
                option.gameObject.SetActive(false);
            }
            catch (Exception exception)
            {
                Logger.LogWarning($"Exception caught when disabling view option: {exception}", Logger.LogPrefixEnum.Restrictions);
            }
        }

        #endregion
    }
}
