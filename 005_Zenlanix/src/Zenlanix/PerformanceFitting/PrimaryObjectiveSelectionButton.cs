/*
 * Button that records one PerformanceFittingObjective as the questionnaire's primary objective and
 * then raises OnMoveToNextSubworkflowState. PopulateButton must run before a click, since it
 * supplies the data facade and the objective. It also sets the label to the objective's enum name
 * and assigns the image sprite.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Sentry.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Zenlanix.PerformanceFitting
{
    public class PrimaryObjectiveSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Image _image;
        [SerializeField] private Button _button;
        
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private PerformanceFittingObjective _objective;
        
        public void PopulateButton(QuestionnaireDataFacade dataFacade, PerformanceFittingObjective objective, Sprite sprite)
        {
            _questionnaireDataFacade = dataFacade;
            _objective = objective;
            _label.text = objective.ToString();
            _image.sprite = sprite;
        }

        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetPrimaryObjective(_objective);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _button, _label, _image }.HandleNullChecks();
        }

        /// <summary>
        /// The listener is added on enable and removed on disable, so a disabled button holds no
        /// click subscription and re-enabling it does not add a duplicate.
        /// </summary>
        private void OnEnable()
        {
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }
        
    }
}
