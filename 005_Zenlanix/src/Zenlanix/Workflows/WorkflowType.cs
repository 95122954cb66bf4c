/*
 * Whether a workflow uses player selection.
 */
namespace Zenlanix.Workflows
{
	public enum WorkflowType
	{
		PlayerSelection, NoPlayerSelection
	}
}
