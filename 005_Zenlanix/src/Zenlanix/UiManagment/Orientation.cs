using UnityEngine;

namespace Zenlanix.UiManagment
{
	/// <summary>
	/// A separate enum from Zenlanix.Reports.Orientation, with the same member names.
	/// </summary>
	public enum Orientation
	{
		Portrait,
		Landscape
	}
}
