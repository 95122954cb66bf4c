/*
 * Button that writes one ShotHeight to the questionnaire as the current shot height, through
 * SetCurrentShotHeight, and then raises OnMoveToNextSubworkflowState. It differs from the
 * desired-height button only in that setter call. PopulateButton supplies the facade, the label
 * text taken from the enum name, and the two tracers that SetTracerAsActive switches.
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
    public class ShotHeightSelectionButton : QuestionnaireTracersHighlighter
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
            _questionnaireDataFacade.SetCurrentShotHeight(_shotHeight);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        /// <summary>
        /// With isActive false, the highlight hides and the base tracer shows; without a
        /// highlighted tracer, nothing changes.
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
            SetEvents();
        }

        /// <summary>
        /// Click wiring follows the enable state, so the button adds one listener per enable and
        /// keeps none while disabled.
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
