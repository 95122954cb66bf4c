/*
 * A group item with an expanded flag and child list; Subscribe registers callbacks for children
 * added and deleted.
 */
using System;
using System.Collections.Generic;

namespace Zenlanix.ShotTree
{
	public interface IGroupItem : IItem
	{
		void Subscribe(Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupAdded,
			Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupDeleted);

		bool Expanded { get; set; }
		List<IChildItem<IGroupItem>> ChildItems { get; set; }
	}
}
