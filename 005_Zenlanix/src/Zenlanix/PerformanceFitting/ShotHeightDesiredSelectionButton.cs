/*
 * Button that stores one ShotHeight as the questionnaire's desired shot height and then raises
 * OnMoveToNextSubworkflowState. PopulateButton supplies the facade, the value shown on the label,
 * a highlighted tracer and a base tracer. SetTracerAsActive shows one tracer and hides the other.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ShotHeightDesiredSelectionButton : QuestionnaireTracersHighlighter
    {
        [Header("Dependencies")]
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Button _button;
        
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private ShotHeight _shotHeight;
        private GameObject _baseTracer;
        
        public void PopulateButton(QuestionnaireDataFacade dataFacade, ShotHeight shotHeight, GameObject tracer, GameObject baseTracer)
        {
            _questionnaireDataFacade = dataFacade;
            _shotHeight = shotHeight;
            _label.text = shotHeight.ToString();
            _highlightedTracer = tracer;
            _baseTracer = baseTracer;
        }

        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetDesiredShotHeight(_shotHeight);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        /// <summary>
        /// Does nothing until PopulateButton has supplied a highlighted tracer; after that the two
        /// tracers are always in opposite states, e.g. true shows the highlight and hides the base.
        /// </summary>
        protected override void SetTracerAsActive(bool isActive)
        {
            if (_highlightedTracer != null)
            {
                _highlightedTracer.SetActive(isActive);
                _baseTracer.SetActive(!isActive);
            }
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _button, _label }.HandleNullChecks();
            // SetEvents comes from QuestionnaireTracersHighlighter and is called once here, after
            // the reference checks.
            SetEvents();
        }
        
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
