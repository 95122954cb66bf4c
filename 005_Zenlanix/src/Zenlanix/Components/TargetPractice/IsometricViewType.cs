using UnityEngine;

namespace Zenlanix.Components.TargetPractice
{
	/// <summary>
	/// Isometric is 0, the value of an unassigned field of this type.
	/// </summary>
	public enum IsometricViewType
	{
		Isometric,
		Overhead,
		Side,
		Back
	}
}
