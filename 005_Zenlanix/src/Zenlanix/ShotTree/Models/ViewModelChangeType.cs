/*
 * Kinds of change a view model can report, from creation and flags to shot and group edits.
 */
namespace Zenlanix.ShotTree.Models
{
	public enum ViewModelChangeType
	{
		None,
		Created,
		IsActive, IsExpanded, IsEnabled, IsComparable,
		IsCompareModeOn, IsDeleted, ShotParameter,
		ShotAdded, ShotEdited, ShotGroupAdded, IsLineRendered, IsHistorical
	}
}
