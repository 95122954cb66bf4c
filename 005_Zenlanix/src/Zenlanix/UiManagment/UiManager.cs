/*
 * Keeps all UI pages in one registry list and serves show, hide, data, create and destroy requests
 * by looking pages up there by exact runtime type, by GameObject or by object name. The
 * constructor subscribes handlers to EventManager page events, so other code can drive pages
 * without a reference to this manager; Dispose removes the same handlers. InitManager must run
 * after construction: it takes the screen collector from the scene, registers and initializes a
 * fixed set of canvases, then shows the cover screen. Pages built later through the Zenject
 * factory are marked destructible. Open-view flags and two subjects report which component view
 * was shown or hidden.
 */
using Zenlanix.Components.Popups;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.SubPages;
using Zenlanix.UiManagment.UiData;
using DataSystem;
using SelmeDex;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.UiManagment
{
    /// <summary>
    /// Serializable root of a layout description: a list of top-level containers.
    /// </summary>
    [Serializable]
    public class LayoutData
    {
        public List<ContainerData> ContainerData;

    }

    /// <summary>
    /// Serializable layout node; Containers nests child nodes, so a layout forms a tree of any
    /// depth.
    /// </summary>
    [Serializable]
    public class ContainerData
    {
        public Orientation Orientation;
        public string ID;
        public string View;
        public List<ContainerData> Containers;
        public ContainerActiveArgs Actives;
    }

    /// <summary>
    /// Serializable bundle of the player, session, shot group and shot associated with a container.
    /// </summary>
    [Serializable]
    public class ContainerActiveArgs
    {
        public FsxLivePlayer<PerformanceSession, PerformanceShot> Player;
        public PerformanceSession Session;
        public ShotGroup Group;
        public PerformanceShot Shot;
    }

    /// <inheritdoc cref="IUiManager"/>
    public class UiManager : Injectable, IUiManager, IDisposable, IDataTileControllerDataSource
    {
        /// <summary>
        /// Registry of pages in insertion order. Type lookups compare GetType() for equality and
        /// take the first hit, so a subclass never matches its base type, and with two pages of one
        /// type only the earlier one is found.
        /// </summary>
        private List<IPage> _uiElements;
        private string pagesCode;
        /// <summary>
        /// Set in the constructor only when non-null, but InitPages always replaces it with the
        /// collector found in the scene.
        /// </summary>
        private UIScreenCollector _collector;
        private CustomPageFactory _pageFactory;
        private EnvironmentController _environmentController;
        private SaveLibrary _saveLibrary;
        /// <summary>
        /// BehaviorSubject seeded with null, so a subscriber added before any view event first
        /// receives null, and later ones receive the most recent view.
        /// </summary>
        private BehaviorSubject<string> _onShowComponentViewSubject = new BehaviorSubject<string>(null);
        private BehaviorSubject<string> _onHideComponentViewSubject = new BehaviorSubject<string>(null);
        /// <summary>
        /// OnShowComponentView clears all eight flags before setting one, so after a show at most
        /// one is true; a hide clears only its own flag.
        /// </summary>
        public bool IsDataTileOptionsPageOpen { get; private set; } = false;
        public bool IsClubsAndTagsSelectionPanelOpen { get; private set; } = false;
        public bool IsAveragesPanelOpen { get; private set; } = false;
        public bool IsReportsPopupPanelOpen { get; private set; } = false;
        public bool IsReportsPageOpen { get; private set; } = false;
        public bool IsTargetModePanelOpen { get; private set; } = false;
        public bool IsRightHandMenuOpen { get; private set; } = false;
        public bool IsConfirmEndSessionDialog { get; private set; } = false;
        /// <summary>
        /// Null until the first OnSelectViewEvent arrives; only ViewChangeHandler sets it.
        /// </summary>
        public string CurrentViewGuid { get; private set; }

        private DataSystemFacade _dataSystemFacade;

        /// <summary>
        /// The registry list exists before any handler is subscribed. The collector may still be
        /// null here, since InitPages supplies it. Both CreatePageEvent delegates go to overloads
        /// of OnCreatePageHandler.
        /// </summary>
        [Inject]
        public UiManager(UIScreenCollector collector, CustomPageFactory pageFactory, SaveLibrary saveLibrary,
            DataSystemFacade dataSystemFacade)
        {
            if (collector != null)
            {
                _collector = collector;
            }

            _dataSystemFacade = dataSystemFacade;
            _pageFactory = pageFactory;
            _saveLibrary = saveLibrary;
            _uiElements = new List<IPage>();
            Service.PagesController.Instance = this;
            var eventManager = EventManager.Instance;
            var onShowPageEvent = eventManager.GetEvent<OnShowPageEvent>();
            onShowPageEvent.showPageWithData += OnShowPageEventHandler;

            var onHidePageEvent = eventManager.GetEvent<OnHidePageEvent>();
            onHidePageEvent.typeEvent += OnHidePageEventHandler;

            var createPageEvent = eventManager.GetEvent<CreatePageEvent>();
            createPageEvent.typeEvent += OnCreatePageHandler;
            createPageEvent.typeAndDataEvent += OnCreatePageHandler;

            var destroyPageEvent = eventManager.GetEvent<DestroyPageEvent>();
            destroyPageEvent.typeEvent += OnDestroyPageHandler;

            var onSelectViewEvent = eventManager.GetEvent<OnSelectViewEvent>();
            onSelectViewEvent.stringEvent += ViewChangeHandler;
        }

        /// <summary>
        /// Order matters: SetupStartPage looks up CoverScreenDisplay2Page, which InitPages
        /// registers; called first, the lookup would find nothing and no page would show.
        /// </summary>
        public void InitManager()
        {
            InitPages();
            SetupStartPage();
        }

        public UIScreenCollector GetScreenCollector()
        {
            return _collector;
        }

        /// <summary>
        /// Returns null when no registered page has exactly type T.
        /// </summary>
        public T GetElement<T>()
        {
            return (T) _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
        }

        /// <summary>
        /// False both when the page is missing and when it reports inactive.
        /// </summary>
        public bool CheckActive<T>()
        {
            var element = _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
            return element != null && element.CheckActive();
        }

        /// <summary>
        /// Matches on the GameObject name. Factory pages are named after their type, so
        /// GetElement&lt;T&gt;(nameof type) reaches them too.
        /// </summary>
        public T GetElement<T>(string name)
        {
            return (T) _uiElements.FirstOrDefault(x => x.GetPageObject()?.name == name);
        }

        public IPage GetElement(string name)
        {
            return _uiElements.FirstOrDefault(x => x.GetPageObject()?.name == name);
        }

        public IPage GetElement(GameObject page)
        {
            return _uiElements.FirstOrDefault(x => x.GetPageObject() == page);
        }

        /// <summary>
        /// Calls SetActive(false) on every registered page, fixed and factory-made alike, instead
        /// of Hide.
        /// </summary>
        public void HideAll()
        {
            _uiElements.ForEach(x => x.SetActive(false));
        }

        /// <summary>
        /// Hides only the first registered page of exactly type T; no-op if none.
        /// </summary>
        public void HidePage<T>()
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
            uiElement?.Hide();
        }

        public void HidePopup<T>()
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
            uiElement?.Hide();
        }

        /// <summary>
        /// Backs OnHidePageEvent; the type comes from the event instead of a generic argument.
        /// </summary>
        private void HidePopup(Type pageType)
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetType() == pageType);
            uiElement?.Hide();
        }

        public void ShowPage<T>()
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
            uiElement?.Show();
        }

        public void ShowPopup<T>()
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
            uiElement?.Show();
        }

        /// <summary>
        /// Uses SetActive(true) on the page owning that object, not Show.
        /// </summary>
        public void ShowPopup(GameObject page)
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetPageObject() == page);
            uiElement?.SetActive(true);
        }

        /// <summary>
        /// Every registered page receives the same data. Only pages of exactly type T get true, so
        /// T becomes the sole visible page. Example: with A, B and C registered and T = B, A and C
        /// get SetActive(false, data) and B gets SetActive(true, data).
        /// </summary>
        public void ShowPage<T>(IUiData data)
        {
            _uiElements.ForEach(x => x.SetActive(x.GetType() == typeof(T), data));
        }

        /// <summary>
        /// Activates only the first page of type T and leaves the others as they are, so it layers
        /// over whatever is showing.
        /// </summary>
        public void ShowPopup<T>(IUiData data)
        {
            _uiElements.FirstOrDefault(x => x.GetType() == typeof(T))
                ?.SetActive(true, data);
        }

        private void ShowPopup(Type pageType, IUiData data)
        {
            _uiElements.FirstOrDefault(x => x.GetType() == pageType)
                ?.SetActive(true, data);
        }

        public void HidePopup(GameObject page)
        {
            var uiElement = _uiElements.FirstOrDefault(x => x.GetPageObject() == page);
            uiElement?.SetActive(false);
        }

        /// <summary>
        /// Passes data without changing visibility.
        /// </summary>
        public void SetData<T>(IUiData data)
        {
            var page = _uiElements.FirstOrDefault(x => x.GetType() == typeof(T));
            page?.SetData(data);
        }

        /// <summary>
        /// Requires every registered page to implement IDisposable, since the cast throws
        /// otherwise. Pages stay in the registry and their objects are not destroyed.
        /// </summary>
        public void DisposeAll()
        {
            _uiElements.ForEach(x => ((IDisposable) x).Dispose());
        }

        /// <summary>
        /// The page stays registered after disposal; a missing page makes the cast yield null and
        /// the call a no-op.
        /// </summary>
        public void DisposeElement<T>()
        {
            ((IDisposable) _uiElements.FirstOrDefault(x => x.GetType() == typeof(T)))?.Dispose();
        }

        public int CheckCount()
        {
            return _uiElements.Count;
        }

        /// <summary>
        /// Index follows registration order and must lie in 0 to CheckCount() - 1, or List indexing
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public GameObject GetPageGameobject(int i)
        {
            return _uiElements[i].GetPageObject();
        }

        /// <summary>
        /// Forwards to each registered page in registration order, skipping null entries.
        /// </summary>
        public void Update()
        {
            _uiElements.ForEach(x => { x?.Update(); });
        }

        /// <summary>
        /// Each subpage helper resolves P by exact type and does nothing when P is unregistered or
        /// not an IPage.
        /// </summary>
        public void GetSubpage<P, S>()
        {
            var uiElement = GetElement<P>() as IPage;
            uiElement?.GetSubpage<S>();
        }

        public void AddSubpage<P>(ISubpage subpage)
        {
            var uiElement = GetElement<P>() as IPage;
            uiElement?.AddSubpage(subpage);
        }

        public void RemoveSubpage<P, S>()
        {
            var uiElement = GetElement<P>() as IPage;
            uiElement?.RemoveSubpage<S>();
        }

        public void ReplaceSubpage<P, S>(ISubpage newSubpage)
        {
            var uiElement = GetElement<P>() as IPage;
            uiElement?.ReplaceSubpage<S>(newSubpage);
        }

        /// <summary>
        /// AsObservable hides the subjects, so subscribers can listen but cannot push values.
        /// </summary>
        public IObservable<string> OnShowComponentViewObservable => _onShowComponentViewSubject.AsObservable();
        public IObservable<string> OnHideComponentViewObservable => _onHideComponentViewSubject.AsObservable();

        /// <summary>
        /// Clearing every flag first makes each show replace the previous open view instead of
        /// accumulating.
        /// </summary>
        public void OnShowComponentView(string view)
        {
            IsDataTileOptionsPageOpen = false;
            IsClubsAndTagsSelectionPanelOpen = false;
            IsAveragesPanelOpen = false;
            IsReportsPopupPanelOpen = false;
            IsReportsPageOpen = false;
            IsTargetModePanelOpen = false;
            IsRightHandMenuOpen = false;
            IsConfirmEndSessionDialog = false;

            SetIsViewOpenVariables(view, true);
            // IsRightHandMenuOpen was just reset, so it is true here only when view is
            // "RightHandMenu". That view gets its flag set but is never published to show
            // subscribers; every other view is published.
            if (IsRightHandMenuOpen && view != "Canvas-MainMenu")
            {
                return;
            }

            _onShowComponentViewSubject.OnNext(view);
        }

        /// <summary>
        /// Other flags are left as they are, and every view is published, including names that
        /// match no flag.
        /// </summary>
        public void OnHideComponentView(string view)
        {
            SetIsViewOpenVariables(view, false);

            _onHideComponentViewSubject.OnNext(view);
        }

        /// <summary>
        /// Exact string match. The data tile key is a full type name while the others are short
        /// names; unknown names change nothing.
        /// </summary>
        private void SetIsViewOpenVariables(string view, bool value)
        {
            switch (view)
            {
                case "Zenlanix.UiManagment.Pages.DataTileOptionsPage":
                    IsDataTileOptionsPageOpen = value;
                    break;
                case "ClubsAndTagsSelectionPanel":
                    IsClubsAndTagsSelectionPanelOpen = value;
                    break;
                case "AveragesPanel":
                    IsAveragesPanelOpen = value;
                    break;
                case "ReportsPopupPanel":
                    IsReportsPopupPanelOpen = value;
                    break;
                case "ReportsPage":
                    IsReportsPageOpen = value;
                    break;
                case "TargetModePanel":
                    IsTargetModePanelOpen = value;
                    break;
                case "RightHandMenu":
                    IsRightHandMenuOpen = value;
                    break;
                case "ConfirmEndSessionDialog":
                    IsConfirmEndSessionDialog = value;
                    break;

            }
        }

        private void ViewChangeHandler(string viewGuid)
        {
            CurrentViewGuid = viewGuid;
        }

        /// <summary>
        /// T must have a public constructor accepting (UiManager, SaveLibrary), or Activator throws
        /// MissingMethodException. Initialize is not called here; InitPages runs it for all fixed
        /// pages only after every one is registered.
        /// </summary>
        private void AddPage<T>(GameObject pageObject)
        {
            this.Log($"AddPage: {typeof(T)}");
            var pageElement = (BasePage) Activator.CreateInstance(typeof(T), this, _saveLibrary);
            pageElement.SetFacade(_dataSystemFacade);
            pageElement.InitData(pageObject);
            _uiElements.Add(pageElement);
        }

        /// <summary>
        /// Throws NullReferenceException if the scene has no UIScreenCollector. The collector must
        /// be initialized before GetCanvas, and the order below sets each page's index and which
        /// page wins a type lookup.
        /// </summary>
        private void InitPages()
        {
            _collector = Object.FindObjectOfType<UIScreenCollector>();
            _collector.Initialize();

            AddPage<SessionRecoveryPage>(_collector.GetCanvas("Canvas-SessionRecovery"));
            AddPage<SessionRecoveryProgressPage>(_collector.GetCanvas("Canvas-RecoveryInProgress"));
            AddPage<DefaultLayoutPage>(_collector.GetCanvas("Canvas-DefaultLayout"));
            AddPage<MainSettingsPage>(_collector.GetCanvas("Canvas-MainSettings"));
            AddPage<EulaPage>(_collector.GetCanvas("Canvas-Eula"));
            AddPage<SearchDialogPage>(_collector.GetCanvas("SearchDialog"));
            AddPage<ReportsPage>(_collector.GetCanvas("Canvas-Reports"));
            AddPage<SessionBrowserPage>(_collector.GetCanvas("Canvas-SessionLibraryBrowser"));
            AddPage<SubscriptionOptionsPage>(_collector.GetCanvas("Canvas-SubscriptionOptions"));

            AddPage<PLMSubscriptionUploadLimitPage>(_collector
                .GetCanvas("Canvas-PLMSubscriptionUploadLimitPopup"));

            AddPage<PLMDeviceConnectionPage>(_collector.GetCanvas("Canvas-PLMDeviceConnection"));
            AddPage<PLMConnectionInfoPopup>(_collector.GetCanvas("Canvas-PLMDeviceDisconnectPopup"));
            AddPage<UniversalHeaderPage>(_collector.GetCanvas("Canvas-UniversalHeader"));
            AddPage<LicensingPage>(_collector.GetCanvas("Canvas-Licensing"));
            AddPage<PerformanceFittingClubPanel>(_collector.GetCanvas("Canvas-PerformanceFittingClubPanel"));
            AddPage<BallStatusPage>(_collector.GetCanvas("Canvas-BallStatus"));
            AddPage<HittingViewPage>(_collector.GetCanvas("Canvas-HittingView"));

            AddPage<CoverScreenDisplay2Page>(_collector.GetCanvas("Canvas-CoverScreenDisplay2"));
            AddPage<SecondScreenOptionsPage>(_collector.GetCanvas("Canvas-SecondScreenOptions-Display2"));
            AddPage<AdditionalInformationDisplay2>(_collector.GetCanvas("Canvas-AdditionalInformation-Display2"));
            
            _uiElements.ForEach(x => x.Initialize());
        }

        /// <summary>
        /// Neither page type is registered by InitPages, so each call is a no-op unless such a page
        /// was added earlier. Pages added after this call do not get the controller from here.
        /// </summary>
        public void SetEnvironmentDependency(EnvironmentController environmentController)
        {
            _environmentController = environmentController;
            GetElement<PlayerSelectionPage>()?.SetEnvironment(_environmentController);
            GetElement<AnalysisConfigurationPage>()?.SetEnvironment(_environmentController);
        }

        /// <summary>
        /// Unlike AddPage&lt;T&gt;, this initializes the page immediately and sets no facade.
        /// </summary>
        public void AddPage(IPage page)
        {
            _uiElements.Add(page);
            page.Initialize();
        }

        /// <summary>
        /// Uses Show on the first CoverScreenDisplay2Page; no-op if InitPages did not register one.
        /// </summary>
        private void SetupStartPage()
        {
            ShowPopup<CoverScreenDisplay2Page>();
        }

        /// <summary>
        /// Removes exactly the handlers added in the constructor; without this, EventManager would
        /// keep calling a disposed manager. Pages are not disposed here; DisposeAll does that.
        /// </summary>
        public void Dispose()
        {
            var eventManager = EventManager.Instance;
            var onShowPageEvent = eventManager.GetEvent<OnShowPageEvent>();
            onShowPageEvent.showPageWithData -= OnShowPageEventHandler;

            var onHidePageEvent = eventManager.GetEvent<OnHidePageEvent>();
            onHidePageEvent.typeEvent -= OnHidePageEventHandler;

            var createPageEvent = eventManager.GetEvent<CreatePageEvent>();
            createPageEvent.typeEvent -= OnCreatePageHandler;
            createPageEvent.typeAndDataEvent -= OnCreatePageHandler;

            var destroyPageEvent = eventManager.GetEvent<DestroyPageEvent>();
            destroyPageEvent.typeEvent -= OnDestroyPageHandler;

            var onSelectViewEvent = eventManager.GetEvent<OnSelectViewEvent>();
            onSelectViewEvent.stringEvent -= ViewChangeHandler;
        }

        /// <summary>
        /// Default parent used by factory creation when none is given.
        /// </summary>
        public Transform GetDynamicParent()
        {
            return _collector.GetDynamicContainer();
        }

        /// <summary>
        /// Data that is not IUiData becomes null through the as-cast, and only the first page of
        /// that type is shown.
        /// </summary>
        private void OnShowPageEventHandler(Type pageType, object data)
        {
            var uidata = data as IUiData;

            ShowPopup(pageType, uidata);
        }

        private void OnHidePageEventHandler(Type pageType)
        {
            HidePopup(pageType);
        }

        /// <summary>
        /// T must be compatible with the factory's page, or the final cast throws.
        /// </summary>
        public T CreatePage<T>(Transform parent = null)
        {
            var page = CreatePageUsingFactory<T>(parent);
            page.SetFacade(_dataSystemFacade);
            return (T) page;
        }

        /// <summary>
        /// A null parent falls back to the dynamic container. The factory has already run
        /// Initialize, so the facade is set only afterwards.
        /// </summary>
        private IPage CreatePageUsingFactory<T>(Transform parent = null)
        {
            var page = _pageFactory.Create(typeof(T), _collector, parent == null ? _collector.GetDynamicContainer() : parent);
            page.SetFacade(_dataSystemFacade);
            _uiElements.Add(page);
            return page;
        }

        private IPage CreatePageUsingFactory(Type type, Transform parent = null)
        {
            var page = _pageFactory.Create(type, _collector, parent == null ? _collector.GetDynamicContainer() : parent);
            page.SetFacade(_dataSystemFacade);
            _uiElements.Add(page);
            return page;
        }

        /// <summary>
        /// Wraps an existing object in a plain BasePage without calling Initialize; an object
        /// already registered is not added again.
        /// </summary>
        public void CreatePage(GameObject page)
        {
            if (!_uiElements.Any(x => x.GetPageObject() == page))
            {
                var _basePage = new BasePage(this);
                _basePage.SetFacade(_dataSystemFacade);
                _basePage.InitData(page);
                _uiElements.Add(_basePage);
            }
        }

        private void OnCreatePageHandler(Type type)
        {
            OnCreatePageHandler(type, null);
        }

        /// <summary>
        /// Always parents to the dynamic container. Data is applied after the factory's Initialize;
        /// null data is skipped, and data that is not IUiData makes the cast throw.
        /// </summary>
        private void OnCreatePageHandler(Type type, object data)
        {
            var parent = _collector.GetDynamicContainer();
            var page = CreatePageUsingFactory(type, parent);
            page.SetFacade(_dataSystemFacade);
            if (data != null)
            {
                page.SetData((IUiData)data);
            }
        }

        /// <summary>
        /// Removes at most the first page of type T, with an error logged if it is not
        /// destructible.
        /// </summary>
        public void DestroyPage<T>()
        {
            OnDestroyPageHandler(typeof(T));
        }

        /// <summary>
        /// ToList snapshots the matches first, because removing from the list while Where
        /// enumerates it would throw InvalidOperationException; with no match nothing happens.
        /// </summary>
        public void DestroyAllPageOfType<T>()
        {
            // Every destructible page of type T is torn down; non-destructible pages are kept.
            foreach (var page in _uiElements.Where(x => x.GetType() == typeof(T) && x.IsDestructible).ToList())
            {
                ((IDisposable) page).Dispose();
                // Removal follows Dispose, so the page leaves the registry even though Unity
                // defers the object's destruction to the end of the frame.
                _uiElements.Remove(page);
                Object.Destroy(page.GetPageObject());
            }
        }

        private void OnDestroyPageHandler(Type type)
        {
            // Only the first match is checked: if it is not destructible, a later destructible
            // page of the same type stays registered.
            var page = _uiElements.FirstOrDefault(x => x.GetType() == type);
            if (page != null)
            {
                if (page.IsDestructible)
                {
                    ((IDisposable) page).Dispose();
                    _uiElements.Remove(page);
                    Object.Destroy(page.GetPageObject());
                    page = null;
                }
                else
                {
                    Logger.LogError("Page is not destructible");
                }
            }
        }

        /// <summary>
        /// For a registered page, the page is disposed, unregistered and its GameObject destroyed.
        /// An unregistered object is destroyed directly.
        /// </summary>
        public void DestroyPage(GameObject page)
        {
            if (_uiElements.Any(x => x.GetPageObject() == page))
            {
                // Unlike the type-based destroy, IsDestructible is not checked, so fixed pages can
                // be removed this way.
                var element = GetElement(page);
                ((IDisposable) element).Dispose();
                _uiElements.Remove(GetElement(page));
                Object.Destroy(page);
            }
            else
            {
                Object.Destroy(page);
            }
        }
    }
}
