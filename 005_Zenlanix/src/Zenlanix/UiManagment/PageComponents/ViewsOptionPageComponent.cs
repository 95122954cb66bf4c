/*
 * Popup that lists view options and titles itself after the current view, kept in step with view
 * changes through OnSelectViewEvent. View guids map to indices 0 to 3, which select both the
 * localized title in viewOptionNames and the one active entry in viewsHolders. Awake hides the
 * popup and subscribes to view selection and language changes, and OnDestroy removes both.
 * Closing, whether through HideClick or the base class's Close, goes through
 * DefaultLayoutPageComponent.HideViewOptions.
 */
using System.Collections.Generic;

using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;

using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class ViewsOptionPageComponent : OutsideClickComponent, IPageComponent
    {
        #region private properties
        [SerializeField] private GameObject[] viewsHolders;
        [SerializeField] private TMP_Text title;
        [SerializeField] private RectTransform viewBackground;
        [SerializeField] private GameObject separatorLine;
        private int viewIndex;
        /// <summary>
        /// Order must match GetIndexByGuid and the viewsHolders array: index 2 is Table View, 3 is
        /// Club View.
        /// </summary>
        private string[] viewOptionNames = { "Driving Range View", "Flight View", "Table View", "Club View" };
        private const string ViewOptionTitle = "View Options";
        #endregion
        #region dependency
        [SerializeField] private TableConfigDataModelComponent _tableConfigDataModelComponent;
        private IUiManager _uiManager;
        private ViewLibrary _viewLibrary;
        #endregion
        #region injected variables
        [Inject]
        private void Constructor(IUiManager uiManager, ViewLibrary viewLibrary)
        {
            _uiManager = uiManager;
            _viewLibrary = viewLibrary;
        }
        #endregion
        #region monobehaviour lifecylce
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_tableConfigDataModelComponent, separatorLine, viewBackground, title);

            // The rest of Awake still runs after this, and the handlers subscribed below are plain
            // delegates, so they fire even while the popup is hidden.
            gameObject.SetActive(false);

            var eventManager = EventManager.Instance;
            var onSelectView = (eventManager.GetEvent<OnSelectViewEvent>());
            onSelectView.stringEvent += OnViewSelected;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += LanguageChangedHandler;
        }

        private void Start()
        {
        }

        private void OnDestroy()
        {
            var onSelectView = (EventManager.Instance.GetEvent<OnSelectViewEvent>());
            onSelectView.stringEvent -= OnViewSelected;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= LanguageChangedHandler;
        }

        #endregion
        #region public custom methods
        public void SetView(string viewType)
        {
            // An unknown guid resolves to index 0, so some view is always selected.
            viewIndex = GetIndexByGuid(viewType);
            SetTitle(viewIndex);
            SetSelectedViewOptions(viewIndex);
        }

        public int GetView()
        {
            return viewIndex;
        }

        public void SetParametersForPFS(List<ShotParameter> parameters)
        {
            _tableConfigDataModelComponent.SetPerformanceFitting(parameters);
        }
        /// <summary>
        /// Re-runs the lookup so the title follows the new language for the stored index.
        /// </summary>
        private void LanguageChangedHandler(string language)
        {
            SetTitle(viewIndex);
        }
        public void SetSelectedViewOptions(int view)
        {
            // Exactly the holder at index view is activated; an out-of-range view deactivates all
            // of them.
            for (var i = 0; i < viewsHolders.Length; i++)
            {
                viewsHolders[i].SetActive(i == view);
            }

            // The title comes from the stored viewIndex field, which every caller in this class
            // sets before calling.
            SetTitle(viewIndex);
        }

        private void SetTitle(int index = 0)
        {
            // Indices outside 0 to 3 fall back to the generic View Options title.
            if (index >= 0 && index < viewOptionNames.Length)
            {
                var optionTitle = viewOptionNames[index];
                title.text = LanguageProcessor.GetString(optionTitle);
            }
            else
            {
                title.text = LanguageProcessor.GetString(ViewOptionTitle);
            }
        }

        public int GetIndexByGuid(string guid)
        {
            // Case labels require the SystemGuids members to be constants; TableViewGuid yields 2,
            // while an unrecognised string yields -1.
            var id = guid switch
            {
                SystemGuids.IsometricViewGuid => 0,
                SystemGuids.FlightViewString => 1,
                SystemGuids.TableViewGuid => 2,
                SystemGuids.ClubViewGuid => 3,
                _ => -1
            };

            // -1 is clamped to 0, so unknown guids show the first option, Driving Range View.
            return id < 0 ? 0 : id;
        }
        #endregion

        #region public event handlers

        public void Show()
        {
            gameObject.SetActive(true);
            SetSelectedViewOptions(viewIndex);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        public void HideClick()
        {
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().HideViewOptions();
        }
        public GameObject GetPage() => gameObject;
        #endregion

        #region custom event handlers

        private void OnViewSelected(string guid)
        {
            Hide();
            _viewLibrary.GetView(guid);
            // The index is taken from the guid itself, the same mapping SetView uses.
            viewIndex = GetIndexByGuid(guid);
            SetTitle(viewIndex);
            SetSelectedViewOptions(viewIndex);
        }

        protected override void Close()
        {
            // Uses the same layout-page path as HideClick.
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().HideViewOptions();
        }
        #endregion
    }
}
