/*
 * At the end of the first frame, moves this object under the `ParentTransformComponent` that
 * shares its root. It zeroes the local position and applies the default scale, and does nothing if
 * no such parent exists.
 */
using System.Collections;
using Zenlanix.Extensions;
using UnityEngine;

public class ClubParentComponent : MonoBehaviour
{

	private void Awake()
	{
		StartCoroutine(Initialize());
	}
	private IEnumerator Initialize()
	{
		yield return new WaitForEndOfFrame();

		ParentTransformComponent[] parentTransforms = FindObjectsOfType<ParentTransformComponent>();
		if (parentTransforms.Length == 0)
		{
			yield break;
		}
		ParentTransformComponent parentTransform = null;
		for (int i = 0; i < parentTransforms.Length; i++)
		{
			// If several components share this root, the last one found wins.
			if (transform.root == parentTransforms[i].transform.root)
			{
				parentTransform = parentTransforms[i];
			}
		}
		if (parentTransform == null)
		{
			yield break;
		}
		// `false` keeps the local values, so the position and scale set next are relative to the
		// new parent.
		transform.SetParent(parentTransform.transform, false);
		transform.localPosition = Vector3.zero;
		transform.SetDefaultScale();
	}
}
