/*
 * Offers the handicap as a set of range buttons plus an "Unknown" option. SetData reads the fixed
 * range labels. GeneratePanel then creates one button per label under the host and hands each the
 * questionnaire data, so the button itself records the choice. The don't-know button saves
 * "Unknown" and advances.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitHandicapSelection : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private HandicapSelectionButton _handicapButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        
        private string[] _handicapValues;
        private const string DontKnow = "Unknown";
        
        protected override void SetData()
        {
            PerformanceFittingValues fittingValues = new PerformanceFittingValues();
            _handicapValues = fittingValues.HandicapValues;
        }

        protected override void GeneratePanel()
        {
            // If SetData has not filled the labels, no buttons are created and only the don't-know
            // button acts.
            if(_handicapValues is null)
            {
                return;
            }

            for (int i = 0; i < _handicapValues.Length; i++)
            {
                // Buttons appear under _host in label order, from "+6 - 0" first to "33 - 36"
                // last.
                HandicapSelectionButton instance = Instantiate(_handicapButton, _host);
                instance.PopulateButton(questionnaireDataFacade, _handicapValues[i]);      
            }
        }

        private void SetupDontKnowButton()
        {
            // The literal "Unknown" is stored in place of a handicap before moving to the next sub
            // state.
            questionnaireDataFacade.SetHandicap(DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_handicapButton, _dontKnowButton, _host); 
        }
        
        private void OnEnable()
        {
            _dontKnowButton.onClick.AddListener(SetupDontKnowButton);
        }

        private void OnDisable()
        {
            _dontKnowButton.onClick.RemoveListener(SetupDontKnowButton);
        }
    }
}
