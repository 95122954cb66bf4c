/*
 * Builds one selection button for each directional tendency except DontKnow, pairs each with a
 * highlight tracer, and offers a separate Don't know button that records DontKnow as the current
 * tendency. The base PopulatePanel runs SetData and then GeneratePanel, so the facade must already
 * be injected through DataInject.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// This class generates directional tendency buttons for the PerformanceFitting industry.
    /// </summary>
    public class PerformanceFitDirectionTendency : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private DirectionTendencySelectionButton _tendencySelectionButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        /// <summary>
        /// Indexed by each new button's sibling index under _host, so it needs an entry for every
        /// child position the buttons take.
        /// </summary>
        [SerializeField] private GameObject[] _highlightedTracers;

        private DirectionalTendency _directionalTendency;
        
        protected override void SetData()
        {
            _directionalTendency = questionnaireDataFacade.GetCurrentDirectionalTendency();
        }

        protected override void GeneratePanel()
        {
            foreach (DirectionalTendency dir in Enum.GetValues(typeof(DirectionalTendency)))
            {
                if (dir == DirectionalTendency.DontKnow)
                {
                    continue;
                }

                DirectionTendencySelectionButton instance = Instantiate(_tendencySelectionButton, _host);
                // A freshly instantiated child is placed last under _host, so with an empty host
                // the first button gets tracer 0, the second tracer 1, and so on; children already
                // under _host shift these indexes up.
                instance.PopulateButton(questionnaireDataFacade, dir, _highlightedTracers[instance.transform.GetSiblingIndex()]);
            }
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _tendencySelectionButton, _host, _dontKnowButton }.HandleNullChecks();
            _highlightedTracers.HandleNullChecks();
        }
        
        private void OnEnable()
        {
            _dontKnowButton.onClick.AddListener(SetDontKnowButton);
        }
        
        private void OnDisable()
        {
            _dontKnowButton.onClick.RemoveListener(SetDontKnowButton);
        }

        /// <summary>
        /// DontKnow is stored before the event fires, so the next workflow state reads the updated
        /// tendency.
        /// </summary>
        protected override void SetDontKnowButton()
        {
            questionnaireDataFacade.SetCurrentDirectionalTendency(DirectionalTendency.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
