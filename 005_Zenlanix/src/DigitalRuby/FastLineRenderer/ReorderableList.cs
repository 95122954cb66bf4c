using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
	/// <summary>
	/// A serializable reorderable list of GameObject
	/// </summary>
	[Serializable]
	public class ReorderableList_GameObject : ReorderableList<GameObject> { }

	/// <summary>
	/// A serializable reorderable list of Transform
	/// </summary>
	[Serializable]
	public class ReorderableList_Transform : ReorderableList<Transform> { }

	/// <summary>
	/// A serializable reorderable list of Vector3
	/// </summary>
	[Serializable]
	public class ReorderableList_Vector3 : ReorderableList<Vector3> { }

	/// <summary>
	/// A serializable reorderable list of Rect
	/// </summary>
	[Serializable]
	public class ReorderableList_Rect : ReorderableList<Rect> { }

	/// <summary>
	/// A serializable reorderable list of RectOffset
	/// </summary>
	[Serializable]
	public class ReorderableList_RectOffset : ReorderableList<RectOffset> { }

	/// <summary>
	/// A serializable reorderable list of Int
	/// </summary>
	[Serializable]
	public class ReorderableList_Int : ReorderableList<Int32> { }

	/// <summary>
	/// A serializable reorderable list of Float
	/// </summary>
	[Serializable]
	public class ReorderableList_Float : ReorderableList<Single> { }

	/// <summary>
	/// A serializable reorderable list of String
	/// </summary>
	[Serializable]
	public class ReorderableList_String : ReorderableList<String> { }

	/// <summary>
	/// Custom serializable reorderable list
	/// </summary>
	/// <typeparam name="T">Type of item to store in the list</typeparam>
	[Serializable]
	public class ReorderableList<T> : ReorderableListBase
	{
		/// <summary>
		/// Public so Unity serializes it. It has no initializer, so an instance created with new in
		/// code holds a null List until one is assigned.
		/// </summary>
		public List<T> List;
	}

	/// <summary>
	/// Base class for the generic version - for casting when you only care about the list itself (like in a property drawer)
	/// </summary>
	[Serializable]
	public class ReorderableListBase { }
}
