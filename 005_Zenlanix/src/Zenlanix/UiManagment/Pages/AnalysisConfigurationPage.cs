/*
 * Configuration page whose clubs, tags and balls tabs are wrapped as subpages, built from the tab
 * group's view swaps in that order. Initialize subscribes to the performance fitting session
 * creation event and forwards it to the page component, and Dispose removes that subscription. The
 * environment controller comes from Zenject method injection or from SetEnvironment. Showing the
 * page asks that controller to hide the second-display driving range.
 */
using System.Collections.Generic;
using Zenlanix.ContainerManagment;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.SubPages;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class AnalysisConfigurationPage : BasePage
    {
        private EnvironmentController _environmentController;
        
        /// <summary>
        /// Zenject calls this injection method after construction; SetEnvironment can later replace
        /// the controller it stores.
        /// </summary>
        [Inject]
        private void Constructor(EnvironmentController environmentController)
        {
            _environmentController = environmentController;
        }

        public AnalysisConfigurationPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        protected override void InitSubpages()
        {
            subpages = new List<ISubpage>();
            
            var tabGroup = GetPageComponent<ConfigurationPerformanceAnalysisPageComponent>().tabGroup;

            // Index 0 is clubs, 1 is tags and 2 is balls, so the tab group needs at least three
            // view swaps.
            subpages.Add(new ClubsSubpage(tabGroup.viewSwaps[0].gameObject));
            subpages.Add(new TagsSubpage(tabGroup.viewSwaps[1].gameObject));
            subpages.Add(new BallsSubpage(tabGroup.viewSwaps[2].gameObject));
        }

        public override void Initialize()
        {
            base.Initialize();

            EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent += OnCreatePerformanceFittingSession;
            
            // InitSubpages assigns a new list each time it runs, so this call replaces any
            // subpages built earlier through InitData.
            InitSubpages();
        }

        public override void Dispose()
        {
            base.Dispose();

            EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent -= OnCreatePerformanceFittingSession;
        }
        
        private void OnCreatePerformanceFittingSession()
        {
            GetPageComponent<ConfigurationPerformanceAnalysisPageComponent>()
                .OnCreatePerformanceFittingSession();
        }

        public override void SetActive(bool state)
        {
            // Only showing the page touches the environment: state true passes false, which hides
            // the driving range. Hiding the page leaves the environment as it was, and a null
            // controller skips the call.
            if (state == true)
            {
                _environmentController?.ShowHideForSecondDisplayDrivingRange(!state);
            }
            page.SetActive(state);
        }
        
        public void SetEnvironment(EnvironmentController environmentController)
        {
            _environmentController = environmentController;
        }
    }
}
