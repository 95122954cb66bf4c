/*
 * Scene entry point that picks a workflow from the library by its GUID string and drives it from
 * global events. Awake initializes the library so lookups can succeed. Start subscribes four
 * handlers and OnDestroy removes the same four. The select event's string handler sets
 * selectedWorkflow, and its simple handler loads it by calling NextStep.
 */
using Components.UI;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zenlanix.Workflows
{
	public class WorkflowController : MonoBehaviour, IControllable
	{
		[SerializeField]
		private WorkflowLibrary workflowLibrary;
		
		public Workflow selectedWorkflow { get; private set; }

		public void SetSelectedWorkflow(string guidKey)
		{
			selectedWorkflow = workflowLibrary.GetWorkflow(guidKey);
		}

		public void LoadWorkflow()
		{
			// Needs SetSelectedWorkflow to have found a workflow already.
			NextStep();
		}

		public void NextStep()
		{
			selectedWorkflow.NextStep();
		}

		/// <summary>
		/// Bound to the previous-step event; steps the selected workflow back one step.
		/// </summary>
		public void PreviousStep()
		{
			// Unity's bool conversion on the asset is false when it is null or destroyed.
			if (selectedWorkflow)
			{
				selectedWorkflow.PreviousStep();
			}
		}

		public void SwitchBranch(string key)
		{
			if (selectedWorkflow)
			{
				selectedWorkflow.SwitchBranch(key);
			}
		}

		private void Awake()
		{
			workflowLibrary.Initialize();
		}

		private void Start()
		{
			// Each handler added here is removed with the same delegate in OnDestroy.
			EventManager.Instance.GetEvent<OnPreviousStepEvent>().simpleEvent += PreviousStep;
			EventManager.Instance.GetEvent<OnSelectWorkflowEvent>().stringEvent += SetSelectedWorkflow;
			EventManager.Instance.GetEvent<OnSelectWorkflowEvent>().simpleEvent += LoadWorkflow;
			EventManager.Instance.GetEvent<OnCloseWorkflowEvent>().simpleEvent += Close;
		}

		private void OnDestroy()
		{
			EventManager.Instance.GetEvent<OnPreviousStepEvent>().simpleEvent -= PreviousStep;
			EventManager.Instance.GetEvent<OnSelectWorkflowEvent>().stringEvent -= SetSelectedWorkflow;
			EventManager.Instance.GetEvent<OnSelectWorkflowEvent>().simpleEvent -= LoadWorkflow;
			EventManager.Instance.GetEvent<OnCloseWorkflowEvent>().simpleEvent -= Close;
		}

		public void Close()
		{
			if (selectedWorkflow)
			{
				selectedWorkflow.Close();
			}
		}
	}
}
