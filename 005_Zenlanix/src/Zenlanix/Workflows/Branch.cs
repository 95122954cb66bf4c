/*
 * Steps through an ordered list of Step assets, keeping one current step whose requisite event
 * advances the branch. Initialize resets the branch to no current step, so the first NextStep
 * activates the first step. Each later call deactivates and unsubscribes from the current step
 * before activating the next one, and records the step it left so PreviousStep can go back. Close
 * tears down the current step and then resets.
 */
using UnityEngine;
using Zenlanix.Tools;
using System.Collections.Generic;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "Branch-", menuName = "Zenlanix/Workflows/Branch")]
    public class Branch : DataModel, IDescription, IControllable
    {
        [SerializeField, TextArea]
        private string branchName;
        [SerializeField, TextArea]
        private string branchDescription;

        [SerializeField]
        private List<Step> steps;

        /// <summary>
        /// Null until the first NextStep after Initialize or Close.
        /// </summary>
        public Step CurrentStep { get; private set; }

        public string GetName()
        {
            return branchName;
        }

        public string GetDescription()
        {
            return branchDescription;
        }

        public override void Initialize()
        {
            base.Initialize();

            CurrentStep = null;

            for (int i = 0; i < steps.Count; i++)
            {
                steps[i].Initialize();
            }
        }

        public void NextStep()
        {
            Step previousStep = null;
            // With no current step IndexOf returns -1, so the increment starts the branch at index
            // 0.
            int stepIndex = steps.IndexOf(CurrentStep);
            stepIndex++;

            // Calling this on the last step leaves the branch on that step.
            if (stepIndex >= steps.Count)
            {
                return;
            }

            if (CurrentStep)
            {
                CurrentStep.OnDeactivate();
                // Unsubscribing before moving on means only the current step's requisite event can
                // advance the branch.
                CurrentStep.OnRequisiteMet -= NextStep;
                previousStep = CurrentStep;
            }

            CurrentStep = steps[stepIndex];
            // Each step records the step it was entered from, forming the back path that
            // PreviousStep follows.
            CurrentStep.PreviousStep = previousStep;

            CurrentStep.OnActivate();
            CurrentStep.OnRequisiteMet += NextStep;
        }

        public void PreviousStep()
        {
            // Reverses NextStep: unsubscribes and deactivates the current step, then reactivates
            // and resubscribes to the step recorded when it was entered.
            CurrentStep.OnRequisiteMet -= NextStep;
            CurrentStep.OnDeactivate();

            CurrentStep = CurrentStep.PreviousStep;

            CurrentStep.OnActivate();
            CurrentStep.OnRequisiteMet += NextStep;
        }

        public void Close()
        {
            if (CurrentStep)
            {
                CurrentStep.OnRequisiteMet -= NextStep;
                CurrentStep.OnDeactivate();
            }

            // Initialize re-initializes every step and clears CurrentStep, so the next NextStep
            // restarts at the first step.
            Initialize();
        }
    }
}
