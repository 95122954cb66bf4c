/*
 * A workflow asset made of branches, one of which is current; step navigation and closing are
 * passed to that branch. Initialize starts on the first branch, initializes every branch and
 * indexes it by GUID. GetBranch and SwitchBranch look branches up by the string form of that GUID.
 */
using System;
using System.Collections.Generic;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Workflows
{
	[CreateAssetMenu(fileName = "Workflow-", menuName = "Zenlanix/Workflows/Workflow")]
	public class Workflow : DataModel, IControllable, IDescription
	{
		[SerializeField, TextArea]
		private string workflowName;
		
		[SerializeField, TextArea]
		private string workflowDescription;
		
		[SerializeField]
		private Branch[] branches;
		
		public Branch currentBranch { get; private set; }

		private Dictionary<Guid, Branch> branchDictionary = new Dictionary<Guid, Branch>();
		
		public override void Initialize()
		{
			base.Initialize();
			if (branches.Length != 0)
			{
				currentBranch = branches[0];
			}
			for (int i = 0; i < branches.Length; i++)
			{
				branches[i].Initialize();
				// Dictionary.Add throws on a GUID already present, so this has to run once per
				// loaded asset; WorkflowLibrary guards that with its initialized flag.
				branchDictionary.Add(branches[i].GetGuidKey(), branches[i]);
			}
		}

		public void NextStep()
		{
			currentBranch.NextStep();
		}

		public void PreviousStep()
		{
			currentBranch.PreviousStep();
		}

		public Branch GetBranch(string key)
		{
			Guid.TryParse(key, out Guid guidKey);
			// A key that does not parse or is not present leaves branch null, and null is
			// returned.
			branchDictionary.TryGetValue(guidKey, out Branch branch);
			return branch;
		}

		public void SwitchBranch(string key)
		{
			// currentBranch becomes null when the key is not found.
			currentBranch = GetBranch(key);
		}

		public string GetName()
		{
			return workflowName;
		}

		public string GetDescription()
		{
			return workflowDescription;
		}

		public void Close()
		{
			currentBranch.Close();
		}
	}
}
