/*
 * Pooled green object that fades its renderers by writing a curve-driven alpha to each material's
 * AlphaVal property.
 */
using System.Collections;
using Zenlanix.EventSystem;
using Zenlanix.Pooling;
using UnityEngine;

public class GreenPoolable : MonoBehaviour, IPoolable
{
	[SerializeField]
	private MeshRenderer[] renderers;

	[SerializeField]
	private AnimationCurve fadeOutCurve;

	private const string AlphaValueKey = "AlphaVal";

	public Transform GetTransform()
	{
		return transform;
	}

	public void InitializePooledObject(bool isObjectActive)
	{
		// Stopping coroutines keeps an earlier Fade from toggling this reused object's active
		// state later.
		StopAllCoroutines();
		gameObject.SetActive(isObjectActive);
	}

	public void FadeOut()
	{
		gameObject.SetActive(false);
	}

	public void FadeIn()
	{
		gameObject.SetActive(true);
	}

	public IEnumerator Fade(float duration, float endDelay, bool fadeIn = false)
	{
		float time = 0;

		while (true)
		{
			time += Time.deltaTime;
			// The curve is read at elapsed/duration, e.g. 1 s into a 2 s fade reads 0.5; fade-in
			// uses one minus that value.
			float newAlpha = fadeIn
				? 1f - fadeOutCurve.Evaluate(time / duration)
				: fadeOutCurve.Evaluate(time / duration);

			foreach (MeshRenderer meshRenderer in renderers)
			{
				meshRenderer.material.SetFloat(AlphaValueKey, newAlpha);
			}

			if (time > duration)
			{
				// After a fade-out, waits endDelay, then raises OnFlightAnimatedEvent with true.
				gameObject.SetActive(fadeIn);
				if (!fadeIn)
				{
					yield return new WaitForSeconds(endDelay);
					EventManager.Instance.GetEvent<OnFlightAnimatedEvent>().InvokeBool(true);
				}

				yield break;
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
