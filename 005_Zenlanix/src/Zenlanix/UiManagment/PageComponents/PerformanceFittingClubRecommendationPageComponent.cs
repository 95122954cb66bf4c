/*
 * Shows the club recommendation screen for performance fitting: up to three club tiles with
 * colored highlight tabs, plus gauge and accuracy tiles that other code reads through the getters.
 * Carry and ball speed for a tile update one second after the request. PopulateSfeViews clears the
 * active shot and group, then after a one-second delay clears them again and enables comparison
 * for the visible shot groups and disables it for the hidden ones. While the page is enabled, the
 * select-view event slides the content container in or out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DG.Tweening;
using Zenlanix.Components;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PerformanceFitting;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Workflow;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PerformanceFittingClubRecommendationPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField] private List<ClubRecommendationTilePrefab> _listOfRecommendationPrefabs;
        [SerializeField] private List<Image> _clubHighlightTabs;
        [SerializeField] private RectTransform _contentContainer;
        [SerializeField] private global::Data.PerformanceFitting.GaugeDataTile[] _gaugeTiles;
        [SerializeField] private global::Data.PerformanceFitting.AccuracyGaugeDataTile[] _accuracyGaugeTiles;

        /// <summary>
        /// SlideFlightViewOut tweens the container's anchored X to the start position when the
        /// event is true and to the end position when false, over SlideSpeed seconds.
        /// </summary>
        private const float SlideEndPosition = 15f;
        private const float SlideStartPosition = -1920f;
        private const float SlideSpeed = 0.25f;
        private const float DistanceWaitSecs = 1f;
        /// <summary>
        /// At most this many recommendation tiles are filled, however many clubs are passed.
        /// </summary>
        private const int ClubMaxCount = 3;

        private IUiManager _uiManager;
        private DataSystem.DataSystemFacade _dataSystemFacade;
        [Inject]
        private void Constructor(IUiManager uiManager, DataSystem.DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
        }

        public Transform GetContentContainer()
        {
            return _contentContainer;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        /// <summary>
        /// ToList copies the array, so changes to the returned list do not affect the serialized
        /// tiles.
        /// </summary>
        public List<global::Data.PerformanceFitting.GaugeDataTile> GetOverviewTilePanels()
        {
            return _gaugeTiles.ToList();
        }

        public List<global::Data.PerformanceFitting.AccuracyGaugeDataTile> GetAccuracyTiles()
        {
            return _accuracyGaugeTiles.ToList();
        }

        public void PopulateCarryAndBallSpeed(int clubPanelIndex, PerformanceShot shot)
        {
            // The coroutine waits DistanceWaitSecs before updating; Unity stops it if the object
            // is disabled first, and clubPanelIndex must be a valid tile index.
            StartCoroutine(UpdateStatsOnDelay(clubPanelIndex, shot));
        }

        private void Awake()
        {
            // Fetches the header from the UI manager, so _uiManager must already be injected when
            // Awake runs.
            _universalHeaderComponent =
                _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
        }

        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(_contentContainer);
            ExtensionMethods.HandleNullChecks(_gaugeTiles);
            ExtensionMethods.HandleNullChecks(_accuracyGaugeTiles);
        }

        private void OnEnable()
        {
            // Subscribed on enable and removed on disable, so the container only slides while the
            // page is active.
            EventManager.Instance.GetEvent<OnSelectViewEvent>().boolEvent += SlideFlightViewOut;
            SetupHeaderForPage();
        }
        
        private void OnDisable()
        {
            EventManager.Instance.GetEvent<OnSelectViewEvent>().boolEvent -= SlideFlightViewOut;
        }

        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
            HandlePageDisplay();
        }

        public void PopulateClubRecommendationTile(List<ClubTestingModel> clubs)
        {
            // Every tile is hidden first, so tiles left over from a longer earlier list do not
            // stay visible.
            foreach (var prefab in _listOfRecommendationPrefabs)
            {
                prefab.gameObject.SetActive(false);
            }

            var maxIndex = clubs.Count;
            if (maxIndex > ClubMaxCount)
            {
                maxIndex = ClubMaxCount;
            }
            
            // Example: five clubs fill tiles 0 to 2; if clubs[1] has useForTesting false, tile 1
            // is still populated and its tab colored, but the tile is hidden again. Both lists
            // need at least that many entries.
            for (var i = 0; i < maxIndex; i++)
            {
                _listOfRecommendationPrefabs[i].gameObject.SetActive(true);
                _listOfRecommendationPrefabs[i].ToggleClubPanel(true);
                _listOfRecommendationPrefabs[i].PopulateClubPanels(clubs[i]);
                _clubHighlightTabs[i].color = clubs[i].clubColor;

                if (!clubs[i].useForTesting)
                {
                    _listOfRecommendationPrefabs[i].gameObject.SetActive(false);
                }
            }
        }

        public void DisableAllAccuracyPanels()
        {
            for (var i = 0; i < _listOfRecommendationPrefabs.Count; i++)
            {
                _listOfRecommendationPrefabs[i].SetActiveAccuracyTile(false);
            }
        }

        public void PopulateSfeViews(List<ShotGroup> shotGroups, List<ShotGroup> hiddenShotGroups)
        {
            // Clears the active shot and group and marks every aggregated shot inactive at once;
            // the cast below requires the workflow's current state to be a SignatureFitState.
            _dataSystemFacade.SetActiveShot(null, false);
            _dataSystemFacade.SetActiveShotGroup(null, true, true);
            ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetSessionDataAggregator().SetAllShotsToNotActive();
            StartCoroutine(ApplyFilter(shotGroups, hiddenShotGroups));
        }
        
        private void SlideFlightViewOut(bool state)
        {
            _contentContainer.DOAnchorPosX(state ? SlideStartPosition : SlideEndPosition, SlideSpeed);
        }

        private void ShowFlightViewData(List<ShotGroup> visibleShotGroups, List<ShotGroup> hiddenShotGroups)
        {
            for (int i = 0; i < visibleShotGroups.Count; i++)
            {
                ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(visibleShotGroups[i], true);
            }

            for (int i = 0; i < hiddenShotGroups.Count; i++)
            {
                ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(hiddenShotGroups[i], false);
            }
        }

        private IEnumerator UpdateStatsOnDelay(int clubPanelIndex, PerformanceShot shot)
        {
            yield return new WaitForSeconds(DistanceWaitSecs);
            _listOfRecommendationPrefabs[clubPanelIndex].UpdateCarryAndSpeed(shot);
        }

        private IEnumerator ApplyFilter(List<ShotGroup> shotGroups, List<ShotGroup> hiddenShotGroups)
        {
            // Repeats the clearing after the delay, before comparison is applied, so the shots are
            // inactive when the visible and hidden groups are set.
            yield return new WaitForSeconds(DistanceWaitSecs);
            _dataSystemFacade.SetActiveShot(null, false);
            _dataSystemFacade.SetActiveShotGroup(null, true, true);
            ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetSessionDataAggregator().SetAllShotsToNotActive();
            ShowFlightViewData(shotGroups, hiddenShotGroups);
        }
    }
}
