/*
 * Builds the desired-shot-height question with the same layout as the current-height screen, but
 * it reads and writes the desired height. Awake checks the tracer arrays. GeneratePanel creates
 * one button per ShotHeight value except DontKnow and hands it the matching highlighted and common
 * tracer. The don't-know button saves DontKnow as the desired height and advances.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitShotHeightDesired : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ShotHeightDesiredSelectionButton _shotHeightButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private GameObject[] _highlightedTracers;
        [SerializeField] private GameObject[] _commonTracers;
        
        private ShotHeight _shotHeight;

        protected override void SetData()
        {
            // Reads the desired height, not the current one; each button receives the facade so it
            // can store the player's choice itself.
            _shotHeight = questionnaireDataFacade.GetDesiredShotHeight();
        }

        protected override void GeneratePanel()
        {
            foreach (ShotHeight height in Enum.GetValues(typeof(ShotHeight)))
            {
                if (height == ShotHeight.DontKnow)
                {
                    continue;
                }

                ShotHeightDesiredSelectionButton instance = Instantiate(_shotHeightButton, _host);
                // The tracers are indexed by sibling position, so _host must hold only these
                // buttons and the arrays must cover every height except DontKnow.
                instance.PopulateButton(questionnaireDataFacade, height, _highlightedTracers[instance.transform.GetSiblingIndex()], _commonTracers[instance.transform.GetSiblingIndex()]);
            }
        }
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_shotHeightButton, _dontKnowButton, _host); 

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
            // Uses the desired-height setter, so this answer is kept apart from the current-height
            // screen's DontKnow.
            questionnaireDataFacade.SetDesiredShotHeight(ShotHeight.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
