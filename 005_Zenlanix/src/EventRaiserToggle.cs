/*
 * Raises one of six toggle events, chosen by the inspector's typeOfLines, carrying the Toggle's
 * current isOn value.
 */
using UnityEngine.UI;
using Zenlanix.Events;
using Zenlanix.EventSystem;

/// <summary>
/// Invokes an event specified with the typeOfLines when the RaiseEventWithToggle() function is called. 
/// The event is invoked with the state of the toggle.
/// </summary>
public class EventRaiserToggle : EventRaiser
{
	[UnityEngine.SerializeField]
    private Toggle toggle;
    [UnityEngine.SerializeField]
    public TypeOfLines typeOfLines;

	public void RaiseEventWithToggle()
	{
        // Each category has its own event type, so listeners subscribe per category; for example,
        // Ellipses with the toggle on sends true to OnToggleEllipsesEvent. The tracer event also
        // sets compare mode in EllipseRenderingSystem.
        switch (typeOfLines)
        {
            case TypeOfLines.Tracers:
                EventManager.Instance.InvokeBool<OnToggleTracersEvent>(toggle.isOn);
                break;
            case TypeOfLines.Distance:
                EventManager.Instance.InvokeBool<OnToggleDistanceMarkersEvent>(toggle.isOn);
                break;
            case TypeOfLines.Ellipses:
                EventManager.Instance.InvokeBool<OnToggleEllipsesEvent>(toggle.isOn);
                break;
            case TypeOfLines.Offline:
                EventManager.Instance.InvokeBool<OnToggleOfflineEvent>(toggle.isOn);
                break;
            case TypeOfLines.ApexGrid:
                EventManager.Instance.InvokeBool<OnToggleApexGridEvent>(toggle.isOn);
                break;
            case TypeOfLines.Curve:
                EventManager.Instance.InvokeBool<OnToggleCurveEvent>(toggle.isOn);
                break;
            // Any other TypeOfLines value raises nothing.
            default:
                break;
        }
	}
}
