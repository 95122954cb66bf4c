using UnityEngine;

namespace Zenlanix.Workflows
{
	/// <summary>
	/// Data class which contains the information for what a WorkflowBranch requires before it is allowed to continue to another WorkflowBranch.
	/// </summary>
	public class Requisite : ScriptableObject
	{
		public bool UserInputRequired { get; private set; }
		
		/// <summary>
		/// Neither property has a setter outside this class, and no code here assigns them, so they
		/// keep their default values unless set from within Requisite.
		/// </summary>
		public int NumberOfShotsRequired { get; private set; }
	}
}
