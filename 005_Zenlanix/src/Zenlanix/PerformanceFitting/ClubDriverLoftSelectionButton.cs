/*
 * A driver loft button. It stores the chosen loft in the facade and then jumps straight to
 * ShaftFlexSelectionState through OnMoveToTargetSubworkflowState, rather than raising the plain
 * next-state event the other buttons use.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ClubDriverLoftSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private Button _button;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private float _driverLoft;

        private const string DegreeSymbol = "°";
        
        public void PopulateButton(QuestionnaireDataFacade dataFacade, float driverLoft)
        {
            _questionnaireDataFacade = dataFacade;
            _driverLoft = driverLoft;
            // Concatenating the float uses the current culture's ToString. For example, 10.5
            // becomes "10.5°", or "10,5°" under a culture that uses a decimal comma.
            _label.text = driverLoft + DegreeSymbol;
        }

        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetClubLoft(_driverLoft);
            // The target state is given as a Type, so renaming or removing ShaftFlexSelectionState
            // changes where this button leads.
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().InvokeType(typeof(ShaftFlexSelectionState));
        }
        
        #region Unity

        private void Awake()
        {
            new UnityEngine.Object[]
            {
                _button,
                _label
            }.HandleNullChecks();
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }
        #endregion
    }
}
