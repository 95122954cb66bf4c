/*
 * A tree item that returns its parent group item; covariant in the parent type.
 */
namespace Zenlanix.ShotTree
{
	public interface IChildItem<out TGroupItem> : IItem where TGroupItem : IGroupItem
	{
		TGroupItem GetParentItem();
	}
}
