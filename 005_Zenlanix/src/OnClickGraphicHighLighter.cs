/*
 * Colors a set of UI graphics while the pointer is held down on this object, using an EventTrigger
 * added at runtime. Pointer down applies the clicked colors and pointer up restores the common
 * ones; leaving the object restores them only if no press is active. Colors are matched by index,
 * so both color arrays need at least as many entries as _text.
 */
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnClickGraphicHighLighter : MonoBehaviour
{
	[SerializeField]
	private Graphic[] _text;

	[SerializeField]
	private Color[] _commonColors;

	[SerializeField]
	private Color[] _clickedColors;
	
	private bool _isClicked;
	private EventTrigger _trigger;
	private EventTrigger.Entry _pointerDown;
	private EventTrigger.Entry _pointerUp;
	private EventTrigger.Entry _pointerExit;

	private void Awake()
	{
		// Built in code, so the object needs no EventTrigger set up beforehand.
		_trigger = gameObject.AddComponent<EventTrigger>();
        _pointerDown = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		_pointerUp = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        _pointerExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
        _pointerDown.callback.AddListener(_ => SetClicked(true));
        _pointerUp.callback.AddListener(_ => SetClicked(false));
        _pointerExit.callback.AddListener(_ => HandlePointerExit());

        _trigger.triggers.Add(_pointerDown);
        _trigger.triggers.Add(_pointerUp);
        _trigger.triggers.Add(_pointerExit);

        _text.HandleNullChecks();
    }

    private void OnDestroy()
    {
	    // Clearing the entries and listeners drops the lambdas that capture this component.
	    _trigger.triggers.Clear();
	    _pointerDown.callback.RemoveAllListeners();
	    _pointerUp.callback.RemoveAllListeners();
	    _pointerExit.callback.RemoveAllListeners();
    }

    private void SetClicked(bool isClicked)
    {
	    _isClicked = isClicked;

	    for (var index = 0; index < _text.Length; index++)
	    {
		    _text[index].color = isClicked ? _clickedColors[index] : _commonColors[index];
	    }
    }

	private void HandlePointerExit()
	{
		// While the pointer is pressed, the clicked colors stay until pointer up.
		if (_isClicked) return;
		
		for (var index = 0; index < _text.Length; index++)
		{
			_text[index].color = _commonColors[index];
		}
	}
}
