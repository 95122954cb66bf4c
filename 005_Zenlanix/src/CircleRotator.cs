/*
 * Spins the `RectTransform` about Z at 200 degrees per second; scaling by `deltaTime` keeps the
 * speed frame-rate independent.
 */
using UnityEngine;

public class CircleRotator : MonoBehaviour
{

	#region Variables

	private RectTransform rectComponent;

	private float rotateSpeed = 200f;

	#endregion

	#region Mono Behaviour Methods

	private void Start()
	{
		rectComponent = GetComponent<RectTransform>();
	}

	private void Update()
	{
		rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
	}

	#endregion
}
