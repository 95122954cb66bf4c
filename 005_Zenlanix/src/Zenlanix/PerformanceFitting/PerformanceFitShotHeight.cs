/*
 * Builds the current-shot-height question from the ShotHeight enum and pairs each answer button
 * with two tracer objects. Awake checks that the tracer arrays are the same length and not null.
 * GeneratePanel creates one button per height under the host and passes it the facade plus the
 * tracers at its sibling index. The don't-know button records DontKnow and advances.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// Current shot-height screen. It shows one button for each height except DontKnow.
    /// </summary>
    public class PerformanceFitShotHeight : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ShotHeightSelectionButton _shotHeightButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private GameObject[] _highlightedTracers;
        [SerializeField] private GameObject[] _commonTracers;
        
        private ShotHeight _shotHeight;

        protected override void SetData()
        {
            _shotHeight = questionnaireDataFacade.GetCurrentShotHeight();
        }

        protected override void GeneratePanel()
        {
            foreach (ShotHeight height in Enum.GetValues(typeof(ShotHeight)))
            {
                if (height == ShotHeight.DontKnow)
                {
                    continue;
                }

                ShotHeightSelectionButton instance = Instantiate(_shotHeightButton, _host);
                // The tracer index is the button's position under _host. So _host must start
                // empty, and each array needs an entry for every height other than DontKnow, or
                // the indexing throws.
                instance.PopulateButton(questionnaireDataFacade, height, _highlightedTracers[instance.transform.GetSiblingIndex()], _commonTracers[instance.transform.GetSiblingIndex()]);
            }
        }
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_shotHeightButton, _host, _dontKnowButton); 

            // Blue and highlighted tracers will always be the same in number and we always want 1:1 ratio
            if (_commonTracers.Length != _highlightedTracers.Length)
            {
                throw new System.Exception(ErrorMessage);
            }

            ExtensionMethods.HandleNullChecks(_commonTracers);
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
            // Saves DontKnow as the current height and moves to the next sub state.
            questionnaireDataFacade.SetCurrentShotHeight(ShotHeight.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
