/*
 * Scales the button to `_scale` while it is pressed and back to 1 on release, over 0.12 s. This is
 * done through pointer-down and pointer-up entries on an `EventTrigger` that `Awake` adds at
 * runtime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonPressScaler : MonoBehaviour
{
	#region Variables

	[SerializeField] private float _scale = default;

	private Button _button;
	private EventTrigger _eventTrigger;

	private const float TweenDuration = 0.12f;

	private EventTrigger.Entry _pointerDownEntry;
	private EventTrigger.Entry _pointerUpEntry;

	#endregion

	#region Mono Behaviour Methods

	private void Awake()
	{
		_button = GetComponent<Button>();
		// Adds a new `EventTrigger` even if the object already has one.
		_eventTrigger = gameObject.AddComponent<EventTrigger>();

		_pointerDownEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		_pointerDownEntry.callback.AddListener((eventData) => OnPointerDown());
		_eventTrigger.triggers.Add(_pointerDownEntry);

		_pointerUpEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		_pointerUpEntry.callback.AddListener((eventData) => OnPointerUp());
		_eventTrigger.triggers.Add(_pointerUpEntry);
	}

	private void OnDestroy()
	{
		// Clears only the two callbacks added in `Awake`.
		_pointerDownEntry.callback.RemoveAllListeners();
		_pointerUpEntry.callback.RemoveAllListeners();
	}

	#endregion

	#region Event Methods

	private void OnPointerDown()
	{
		// The float overload scales all three axes uniformly; each press starts a new tween
		// without stopping a running one.
		transform.DOScale(_scale, TweenDuration);
	}

	private void OnPointerUp()
	{
		transform.DOScale(1, TweenDuration);
	}

	#endregion
}
