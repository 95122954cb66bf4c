/*
 * Spins the attached RectTransform clockwise, adding -360 degrees about local Z every 1.45 seconds
 * at a linear ease, looping for as long as it is enabled.
 */
using DG.Tweening;
using UnityEngine;
public class LoadingAnimation : MonoBehaviour
{
	private Vector3 rotationAngle = new Vector3(0, 0, -360);
	private RectTransform animatedObject;
	private const float duration = 1.45f;
	private const int animationLoops = -1;//infinite loop
	private void Awake()
	{
		animatedObject = GetComponent<RectTransform> ();
	}

	private void OnEnable()
	{
        // Killing earlier tweens first keeps re-enabling from stacking two rotations.
        animatedObject.DOKill();
		animatedObject.DOLocalRotate(rotationAngle, duration, RotateMode.LocalAxisAdd)
			.SetLoops(animationLoops)
			.SetEase(Ease.Linear);
	}
	private void OnDisable()
	{
        animatedObject.DOKill();
	}
}
