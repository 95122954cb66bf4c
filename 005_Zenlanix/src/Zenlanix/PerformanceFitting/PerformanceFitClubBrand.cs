using System.Collections.Generic;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// This class manages the generation of club brands for the user to select within the PerformanceFitting industry.
    /// It allows users to either choose a club brand or select "NotInTheList" to trigger an action.
    /// </summary>
    public class PerformanceFitClubBrand : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ClubBrandSelectionButton _clubBrandButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _notInTheListButton;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private List<string> _clubBrands;

        /// <summary>
        /// Sets the initial data for the panel.
        /// </summary>
        protected override void SetData()
        {
            // This listener is added on every PopulatePanel call and removed only in OnDestroy, so
            // each population adds one more.
            _notInTheListButton.onClick.AddListener(OnClickNotInTheList);
            _questionnaireDataFacade = questionnaireDataFacade;
            // Brands are filtered by the club type already chosen, so the category step must have
            // stored it first.
            _clubBrands = questionnaireDataFacade.GetUniqueBrands(questionnaireDataFacade.GetQuestionnaireData().ClubType.ToString());
        }

        /// <summary>
        /// Generates the panel to allow the user to select their desired club brand
        /// Everytime they hit "NotInTheList" they will be redirected to
        /// The Loft Calculator for the time being
        /// </summary>
        protected override void GeneratePanel()
        {
            // A null brand list leaves only the "Not in the list" button on the panel.
            if (_clubBrands == null)
            {
                return;
            }

            foreach (string clubBrand in _clubBrands)
            {
                // A new sprite controller is created for each brand to look up that brand's logo.
                var pfeSpriteController = new PFESpriteController();
                Sprite brandImage = pfeSpriteController.GetBrandSprite(clubBrand);
                Instantiate(_clubBrandButton, _host).PopulateButton(questionnaireDataFacade, clubBrand, brandImage);
            }
            
            //Move the Not In The List button to the bottom
            _notInTheListButton.transform.SetAsLastSibling();
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _clubBrandButton, _host, _notInTheListButton }.HandleNullChecks();
        }

        private void OnDestroy()
        {
            _notInTheListButton.onClick.RemoveListener(OnClickNotInTheList);
        }

        private void OnClickNotInTheList()
        {
            // Jumps straight to the loft calculator state instead of the next state in order.
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>()
                .InvokeType(typeof(LoftCalculatorState));
        }
    }
}
