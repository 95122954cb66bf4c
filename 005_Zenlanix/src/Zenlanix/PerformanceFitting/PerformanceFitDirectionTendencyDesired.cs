/*
 * Builds the desired-tendency panel: one button for each directional tendency except DontKnow,
 * each paired with the tracer at its sibling index under _host, plus a Don't know button that
 * stores DontKnow as the desired tendency and advances the workflow.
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
    /// This class generates directional tendency desired buttons for the PerformanceFitting industry.
    /// </summary>
    public class PerformanceFitDirectionTendencyDesired : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private DirectionTendencyDesiredSelectionButton _tendencyButton;
        [SerializeField] private Transform _host;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private GameObject[] _highlightedTracers;
        
        private DirectionalTendency _directionalTendency;
        
        protected override void SetData()
        {
            _directionalTendency = questionnaireDataFacade.GetDesiredDirectionalTendency();
        }

        protected override void GeneratePanel()
        {
            foreach (DirectionalTendency dir in Enum.GetValues(typeof(DirectionalTendency)))
            {
                if (dir == DirectionalTendency.DontKnow)
                {
                    continue;
                }
                
                DirectionTendencyDesiredSelectionButton instance = Instantiate(_tendencyButton, _host);
                // An IndexOutOfRangeException is thrown if the sibling index reaches past the end
                // of _highlightedTracers.
                instance.PopulateButton(questionnaireDataFacade, dir, _highlightedTracers[instance.transform.GetSiblingIndex()]);
            }
            
            // Runs after the buttons are populated, so it repeats on every PopulatePanel call
            // rather than once in Awake.
            _highlightedTracers.HandleNullChecks();
        }
        
        private void Awake()
        {
            new UnityEngine.Object[] { _tendencyButton, _host, _dontKnowButton }.HandleNullChecks();
        }
        
        
        /// <summary>
        /// The listener is added on enable and removed on disable, so re-enabling the panel does
        /// not stack duplicate listeners.
        /// </summary>
        private void OnEnable()
        {
            _dontKnowButton.onClick.AddListener(SetDontKnowButton);
        }
        
        private void OnDisable()
        {
            _dontKnowButton.onClick.RemoveListener(SetDontKnowButton);
        }

        /// <summary>
        /// Writes the desired value, not the current tendency, before raising the move-to-next
        /// event.
        /// </summary>
        protected override void SetDontKnowButton()
        {
            questionnaireDataFacade.SetDesiredDirectionalTendency(DirectionalTendency.DontKnow);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
