/*
 * Shows the aesthetics question as two buttons made from one prefab under _host, one filled with
 * true and one with false. Each button gets the facade, so the choice itself is handled inside
 * AestheticsSelectionButton. Each GeneratePanel call adds two new buttons.
 */
using Zenlanix.Extensions;
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitDriverAesthetics : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private AestheticsSelectionButton _aestheticsButton;
        [SerializeField] private Transform _host;

        private bool _aestheticsImportant = false;
        
        protected override void SetData()
        {
            _aestheticsImportant = questionnaireDataFacade.GetIsAestheticsImportant();
        }

        protected override void GeneratePanel()
        {
            // The true option is created first, so it comes first in _host's child order.
            AestheticsSelectionButton aestheticsButtonTrue = Instantiate(_aestheticsButton, _host);
            aestheticsButtonTrue.PopulateButton(questionnaireDataFacade, true);
            
            AestheticsSelectionButton aestheticsButtonFalse = Instantiate(_aestheticsButton, _host);
            aestheticsButtonFalse.PopulateButton(questionnaireDataFacade, false);
        }

        private void Awake()
        {
            this.HandleNullChecks(_aestheticsButton, _host);
        }
    }
}
