/*
 * Button that sets one ShotShape as the questionnaire's current shape through SetCurrentShotShape
 * and then raises OnMoveToNextSubworkflowState. Its caller-supplied label text, its tracer pair
 * and its enable-scoped click listener work as in the desired-shape button.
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
    public class ShotShapeSelectionButton : QuestionnaireTracersHighlighter
    {
        [Header("Dependencies")]
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Button _button;
        
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private ShotShape _shotShape;
        private GameObject _baseTracer;
        
        /// <summary>
        /// Must be called before ProceedToNextPanel runs, since that method reads the facade and
        /// the shape stored here.
        /// </summary>
        public void PopulateButton(QuestionnaireDataFacade dataFacade, ShotShape shotShape, GameObject tracer, GameObject baseTracer, String buttonText)
        {
            _questionnaireDataFacade = dataFacade;
            _shotShape = shotShape;
            _label.text = buttonText;
            _highlightedTracer = tracer;
            _baseTracer = baseTracer;
        }

        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetCurrentShotShape(_shotShape);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        /// <summary>
        /// True shows the highlighted tracer and hides the base; false reverses both; with no
        /// highlighted tracer, the call does nothing.
        /// </summary>
        protected override void SetTracerAsActive(bool isActive)
        {
            if (_highlightedTracer != null)
            {
                _highlightedTracer.SetActive(isActive);
                _baseTracer.SetActive(!isActive);
            }
        }
        
        /// <summary>
        /// The base class's SetEvents is called here once per component lifetime.
        /// </summary>
        private void Awake()
        {
            new UnityEngine.Object[] { _button, _label }.HandleNullChecks();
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
