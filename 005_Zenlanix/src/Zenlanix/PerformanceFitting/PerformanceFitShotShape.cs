/*
 * Builds the current-shot-shape question, with one button per ShotShape value except DontKnow.
 * Each button gets its text from the base class's DefineButtonText, chosen by the player's
 * handedness and the shape. It also gets a highlighted tracer and a blue tracer, picked by its
 * position under the host. Awake enforces matching tracer arrays, and the don't-know button
 * records DontKnow as the current shape before advancing.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitShotShape : BasePerformanceFitShotShape
    {
        [Header("Dependencies")]
        [SerializeField] private ShotShapeSelectionButton _shotShapeButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private GameObject[] _highlightedTracers;
        [SerializeField] private GameObject[] _blueTracers;
        
        private ShotShape _shotShape;

        protected override void SetData()
        {
            _shotShape = questionnaireDataFacade.GetCurrentShotShape();
        }
        
        protected override void GeneratePanel()
        {
            foreach (ShotShape shape in Enum.GetValues(typeof(ShotShape)))
            {
                if (shape == ShotShape.DontKnow)
                {
                    continue;
                }

                ShotShapeSelectionButton instance = Instantiate(_shotShapeButton, _host);
                // The label depends on the player's RightHanded flag as well as the shape, read
                // fresh for each button.
                string mainText = DefineButtonText(questionnaireDataFacade.GetPlayer().RightHanded, shape);
                // The sibling index picks the tracer pair, so the array order must follow the enum
                // order, with DontKnow excluded.
                instance.PopulateButton(questionnaireDataFacade, shape, _highlightedTracers[instance.transform.GetSiblingIndex()], _blueTracers[instance.transform.GetSiblingIndex()], mainText);
            }
        }
        
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_shotShapeButton, _dontKnowButton, _host); 

            // Blue and highlighted tracers will always be the same in number and we always want 1:1 ratio
            if (_blueTracers.Length != _highlightedTracers.Length)
            {
                throw new System.Exception(ErrorMessage);
            }

            ExtensionMethods.HandleNullChecks(_blueTracers);
            ExtensionMethods.HandleNullChecks(_highlightedTracers);
        }

        private void OnEnable()
        {
            _dontKnowButton.onClick.AddListener(SetDontKnowButton);
        }

        private void OnDisable()
        {
            _dontKnowButton.onClick.RemoveListener(SetDontKnowButton);
        }
        
        protected override void SetDontKnowButton()
        {
            // Stores DontKnow through the current-shape setter and advances the sub workflow.
            questionnaireDataFacade.SetCurrentShotShape(ShotShape.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
