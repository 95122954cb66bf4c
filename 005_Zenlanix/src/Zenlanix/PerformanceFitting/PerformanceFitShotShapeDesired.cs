/*
 * Builds the desired-shot-shape question, mirroring the current-shape screen but reading and
 * saving the desired shape. GeneratePanel creates a button for each ShotShape other than DontKnow.
 * It labels each one through DefineButtonText with the player's handedness and hands it the
 * highlighted and blue tracers at its sibling index. Awake requires the two tracer arrays to match
 * in length.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitShotShapeDesired : BasePerformanceFitShotShape
    {
        [Header("Dependencies")]
        [SerializeField] private ShotShapeDesiredSelectionButton _shotShapeButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private GameObject[] _highlightedTracers;
        [SerializeField] private GameObject[] _blueTracers;

        private ShotShape _shotShape;

        protected override void SetData()
        {
            _shotShape = questionnaireDataFacade.GetDesiredShotShape();
        }

        protected override void GeneratePanel()
        {
            foreach (ShotShape shape in Enum.GetValues(typeof(ShotShape)))
            {
                if (shape == ShotShape.DontKnow)
                {
                    continue;
                }

                string mainText = DefineButtonText(questionnaireDataFacade.GetPlayer().RightHanded, shape);
                ShotShapeDesiredSelectionButton instance = Instantiate(_shotShapeButton, _host);
                // The sibling index selects the tracers, so the arrays must follow enum order
                // without DontKnow and _host must hold no other children; the third shape button
                // created uses index 2.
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
            // DontKnow is written to the desired shape only, then the workflow moves on.
            questionnaireDataFacade.SetDesiredShotShape(ShotShape.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
