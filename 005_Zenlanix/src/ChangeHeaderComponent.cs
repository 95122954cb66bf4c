/*
 * On each isometric-view event after the first, swaps the header sprite and fades its alpha toward
 * 0.6 for top or 1 otherwise, over 2 s.
 */
using System.Collections.Generic;
using DG.Tweening;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.UI;

public class ChangeHeaderComponent : MonoBehaviour
{
	#region Variables

	[SerializeField] private Image targetImage = default;
	[SerializeField] private List<Sprite> headerSprite = default;

	private float TopFadeValue = 0.6f;
	private float FadeValue = 1f;
	private float FadeDuration = 2f;

	private bool isInited;
	#endregion

	#region MonoBehaviour Methods

	private void Awake()
	{
		EventManager.Instance.GetEvent<OnSetIsometricView>().boolEvent += OnChangeView;
	}

	private void OnDestroy()
	{
		EventManager.Instance.GetEvent<OnSetIsometricView>().boolEvent -= OnChangeView;
	}

	#endregion

	#region Event Methods

	private void OnChangeView(bool isTop)
	{
		// The first event after `Awake` only sets `isInited`, leaving the header unchanged.
		if (isInited)
		{
			// `headerSprite` needs at least two entries: index 1 for the top view, 0 otherwise.
			targetImage.sprite = isTop ? headerSprite[1] : headerSprite[0];

			float value = isTop ? TopFadeValue : FadeValue;

			targetImage.DOFade(value, FadeDuration);
		}
		else
		{
			isInited = true;
		}
	}

	#endregion
}
