/*
 * Lists the primary fitting objectives as image buttons and records a don't-know answer.
 * GeneratePanel walks the objective enum and looks up a matching entry by name in the club view
 * data asset. For each match it creates a button with that entry's image and hands it the
 * questionnaire data, so the button can store a selection. The don't-know button saves DontKnow
 * and advances the workflow.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitPrimaryObjective : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private PrimaryObjectiveSelectionButton _objectiveButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private ClubViewSO _objectiveDataSO;

        private PerformanceFittingObjective _objective;
        
        protected override void SetData()
        {
            _objective = questionnaireDataFacade.GetPrimaryObjective();
        }

        protected override void GeneratePanel()
        {
            // DontKnow is skipped, and so is any objective with no matching key, so adding an enum
            // value shows nothing until the data has an entry for it.
            foreach (PerformanceFittingObjective objective in System.Enum.GetValues(typeof(PerformanceFittingObjective)))
            {
                if (objective == PerformanceFittingObjective.DontKnow)
                {
                    continue;
                }

                ClubViewData objectiveItem = GetClubItem(objective);

                if (objectiveItem == null)
                {
                    continue;
                }

                PrimaryObjectiveSelectionButton instance = Instantiate(_objectiveButton, _host);
                // Buttons follow the order of the enum's underlying values, since Enum.GetValues
                // returns them sorted that way.
                instance.PopulateButton(questionnaireDataFacade, objective, objectiveItem.clubImage);
            }
        }
        
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_objectiveButton, _host, _dontKnowButton, _objectiveDataSO);
        }

        private void OnEnable()
        {
            _dontKnowButton.onClick.AddListener(SetDontKnowButton);
        }

        private void OnDisable()
        {
            _dontKnowButton.onClick.RemoveListener(SetDontKnowButton);
        }

        private ClubViewData GetClubItem(PerformanceFittingObjective objective)
        {
            // Both sides are lowercased, so a key in any letter case matches the enum name. With
            // several matches, the first entry in clubCategoryData wins; with none, the result is
            // null.
            return _objectiveDataSO.clubCategoryData
                .FirstOrDefault(x => x.key.ToLower() == objective.ToString().ToLower());
        }
        
        protected override void SetDontKnowButton()
        {
            // Saves DontKnow as the primary objective and moves to the next sub state.
            questionnaireDataFacade.SetPrimaryObjective(PerformanceFittingObjective.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
