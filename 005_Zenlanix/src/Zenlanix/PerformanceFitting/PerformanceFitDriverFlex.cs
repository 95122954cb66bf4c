/*
 * Lists one button per ShaftFlex value except DontKnow, with a separate fixed "don't know" button.
 * That button stores ShaftFlex.DontKnow in the facade and moves straight to the next subworkflow
 * state. Its listener is added in OnEnable and removed in OnDisable, so it only responds while the
 * panel is active.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.EventSystem;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitDriverFlex : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ClubShaftFlexSelectionButton _driverFlexButton;
        [SerializeField] private Button _dontKnowButton;
        [SerializeField] private Transform _host;

        private ShaftFlex _shaftFlex;

        protected override void SetData()
        {
            _shaftFlex = questionnaireDataFacade.GetShaftFlex();
        }

        protected override void GeneratePanel()
        {
            // Enum.GetValues returns the members in order of their underlying values, and that
            // order becomes the order of the buttons under _host.
            foreach (ShaftFlex shaftFlex in Enum.GetValues(typeof(ShaftFlex)))
            {
                // DontKnow is skipped here because the dedicated _dontKnowButton already stands
                // for it.
                if (shaftFlex == ShaftFlex.DontKnow)
                {
                    continue;
                }
                
                ClubShaftFlexSelectionButton clubShaftFlexSelectionButton = Instantiate(_driverFlexButton, _host);
                clubShaftFlexSelectionButton.PopulateButton(questionnaireDataFacade, shaftFlex);
            }
        }

        private void Awake()
        {
            this.HandleNullChecks(_driverFlexButton, _dontKnowButton, _host);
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
        /// Saves the answer first and then raises the move event, so the next state sees
        /// ShaftFlex.DontKnow already stored.
        /// </summary>
        protected override void SetDontKnowButton()
        {
            questionnaireDataFacade.SetShaftFlex(ShaftFlex.DontKnow);
            EventSystem.EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
