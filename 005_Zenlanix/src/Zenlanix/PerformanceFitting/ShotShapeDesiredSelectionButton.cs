/*
 * Button that saves one ShotShape as the questionnaire's desired shape, then raises
 * OnMoveToNextSubworkflowState to advance the workflow. Unlike the height buttons, PopulateButton
 * takes the label text as an argument instead of using the enum name. SetTracerAsActive shows the
 * stored highlighted and base tracers alternately.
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
    public class ShotShapeDesiredSelectionButton : QuestionnaireTracersHighlighter
    {
        [Header("Dependencies")]
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Button _button;
        
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private ShotShape _shotShape;
        private GameObject _baseTracer;
        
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
            _questionnaireDataFacade.SetDesiredShotShape(_shotShape);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        /// <summary>
        /// The two tracers are kept in opposite states; nothing is toggled until a highlighted
        /// tracer has been supplied.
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
        /// Runs the base class's SetEvents once, after the label and button references have been
        /// passed to HandleNullChecks.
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
