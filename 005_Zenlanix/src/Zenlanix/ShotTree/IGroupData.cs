/*
 * Group data giving its children, an id and a child count; covariant in the child type.
 */
using System.Collections.Generic;

namespace Zenlanix.ShotTree
{
	public interface IGroupData<out Child> where Child : IChildData
	{
        IEnumerable<Child> GetChildren();
        int GetId();
		int GetChildCount();
	}
}
