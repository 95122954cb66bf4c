/*
 * Builds one loft button for each unique loft that the facade returns for the club model and brand
 * already chosen. Each button gets the facade and its loft value. A null list makes no buttons,
 * and so does an empty one.
 */
using System.Collections.Generic;
using Zenlanix.Extensions;
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitDriverLoft : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ClubDriverLoftSelectionButton _driverLoftButton;
        [SerializeField] private Transform _host;
        private List<float> _driverLofts;
        
        protected override void SetData()
        {
            // Needs ClubModel and ClubBrand to be set in the questionnaire data already, since
            // they decide which lofts come back.
            _driverLofts = questionnaireDataFacade.GetUniqueLofts(questionnaireDataFacade.GetQuestionnaireData().ClubModel, questionnaireDataFacade.GetQuestionnaireData().ClubBrand);
        }

        protected override void GeneratePanel()
        {
            if (_driverLofts == null)
            {
                return;
            }
            
            for (int i = 0; i < _driverLofts.Count; i++)
            {
                ClubDriverLoftSelectionButton clubDriverLoftSelectionButton = Instantiate(_driverLoftButton, _host);
                clubDriverLoftSelectionButton.PopulateButton(questionnaireDataFacade, _driverLofts[i]);
            }
        }

        private void Awake()
        {
            this.HandleNullChecks(_driverLoftButton, _host);
        }
    }
}
