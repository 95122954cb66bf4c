/*
 * Supplies a box centred on this transform, 60×90×300 by default, and draws it as a translucent
 * yellow cube while selected.
 */
using UnityEngine;
public class CameraViewLimitationBounds : MonoBehaviour
{
	[SerializeField]
	private Vector3 _size = new Vector3(60, 90, 300);
	#region Public Methods
	public Bounds GetViewLimitationBounds()
	{
		return new Bounds(transform.position, _size);
	}
	#endregion
	#region Private Methods
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 1, 0, 0.75F);
		Gizmos.DrawCube(transform.position, _size);
	}
	#endregion
}
