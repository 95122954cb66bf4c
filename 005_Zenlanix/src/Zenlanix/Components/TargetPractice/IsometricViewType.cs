/*
 * View angles for the isometric camera. Num equals 4, the count of the views declared before it.
 */
using UnityEngine;

namespace Zenlanix.CameraManagment
{
	public enum IsometricViewType
	{
		Isometric,
		Overhead,
		Side,
		Back,
		Num
	}
}
