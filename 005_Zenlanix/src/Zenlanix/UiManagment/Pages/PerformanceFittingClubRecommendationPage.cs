/*
 * Shows recommendation results for tested clubs and switches between a flight view and a table
 * view when OnSelectViewEvent fires. SetClubTestingData stores the club list and fills the tiles.
 * Both views read the active session's shot groups and do nothing until clubs are set. The flight
 * view splits the groups by position into tested and player groups. The table view picks the
 * groups whose names match tested clubs and appends the session's first group as the player's
 * entry, then raises OnCreateShotGroupForPFE.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFittingClubRecommendationPage : BasePage
    {
        private PerformanceFittingClubRecommendationPageComponent _pageComponent;

        /// <summary>
        /// Null until SetClubTestingData runs; both view methods return early while it is null.
        /// </summary>
        private List<ClubTestingModel> _clubs;

        /// <summary>
        /// Index of the session shot group that the flight view keeps out of the player groups.
        /// </summary>
        private const int AverageShotIndex = 1;

        private const string PlayerClubName = ": Gamer";

        private Color _initialColor = Color.grey;

        public PerformanceFittingClubRecommendationPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            _pageComponent = page.GetComponent<PerformanceFittingClubRecommendationPageComponent>();
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += UpdatePFEViews;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().boolEvent += UpdatePFEViewsData;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removes the same two handlers Initialize added, so events no longer reach a disposed
            // page.
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= UpdatePFEViews;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().boolEvent -= UpdatePFEViewsData;
        }

        public void SetClubTestingData(List<ClubTestingModel> clubs)
        {
            _clubs = clubs;
            _pageComponent.PopulateClubRecommendationTile(clubs);
        }

        public void ShowFlightViewData()
        {
            if (_clubs == null)
            {
                return;
            }

            // Counts only the clubs marked for testing, not the whole list.
            var sizeOfClubs = _clubs.Count(t => t.useForTesting);
            List<ShotGroup> shotGroups = new List<ShotGroup>();
            List<ShotGroup> playerShotGroups = new List<ShotGroup>();

            var recommendedClubs = _dataSystemFacade.GetActiveSession().ShotGroups;
            int clubsLength = recommendedClubs.Count;
            for (int i = 0; i < recommendedClubs.Count; i++)
            {
                // Example: 6 session groups and 3 testing clubs give a bound of 3. Indices 0 and 2
                // become player groups, while 1, 3, 4 and 5 go to shotGroups.
                if (i < clubsLength - sizeOfClubs && i != AverageShotIndex)
                {
                    playerShotGroups.Add(recommendedClubs[i]);
                }
                else
                {
                    shotGroups.Add(recommendedClubs[i]);
                }
            }
            _pageComponent.PopulateSfeViews(shotGroups, playerShotGroups);
        }


        private void UpdatePFEViews(string viewName) 
        {
            // Any view name other than the flight view string shows the table view.
            if(viewName == SystemGuids.FlightViewString)
            {
                ShowFlightViewData();
            }
            else
            {
                ShowTableViewData();
            }
        }

        private void UpdatePFEViewsData(bool isTile) 
        {
            // Only false refreshes the flight view; true is ignored.
            if (isTile == false)
            {
                ShowFlightViewData();
            }
        }
        private void ShowTableViewData()
        {
            if (_clubs != null)
            {
                List<ShotGroup> shotGroups = new List<ShotGroup>();
                var orderedShotGroups = _dataSystemFacade.GetActiveSession().ShotGroups;
                // The cast requires the workflow's current state to be a SignatureFitState,
                // otherwise it throws.
                ClubType clubType = ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetQuestionnaireDataFacade().GetClubType();
                List<string> clubsNames = new List<string>();

                foreach (ClubTestingModel club in _clubs)
                {
                    // Built in the "{type}:{brand} - {name}" form, so it matches session group
                    // names exactly or not at all.
                    clubsNames.Add($"{clubType}:{club.clubBrand} - {club.clubName}");
                }

                for (int i = 0; i < orderedShotGroups.Count; i++)
                {
                    // Groups with no shots are left out even when the name matches.
                    if (clubsNames.Contains(orderedShotGroups[i].Name) && orderedShotGroups[i].Shots.Count > 0)
                    {
                        shotGroups.Add(orderedShotGroups[i]);
                    }
                }

                ShotGroup shotGroup = orderedShotGroups.FirstOrDefault();
                if (shotGroup != null)
                {
                    // Renames and recolours the session's first group in place. Because the name
                    // is rebuilt from ClubName, repeated calls do not stack the suffix.
                    shotGroup.Name = shotGroup.ClubName + PlayerClubName;
                    shotGroup.Color = _initialColor;
                    shotGroups.Add(shotGroup);
                }

                // The list holds the matched tested groups first and the player's group last.
                EventManager.Instance.GetEvent<OnCreateShotGroupForPFE>().InvokeShotGroupList(shotGroups);
            }
        }
    }
}
