/*
 * Keeps a component's cached copy of the display unit choices in step with the shared
 * UnitDisplaySettings service. Inspector flags choose which of distance units, speed units, spin
 * display and polarity it follows. On enable, it subscribes the chosen handlers to the service's
 * change events; Start applies the current values once, and OnDisable removes the handlers.
 * Derived classes override the virtual handlers to react, and the saved fields hold their defaults
 * until a handler first runs.
 */
using System.Collections;
using Zenlanix.UnitDisplay;
using UnityEngine;

public class UnitsSettingResponder : MonoBehaviour
{
    [SerializeField]
    protected bool distanceUnitSystemResponse;

    [SerializeField]
    protected bool speedUnitSystemResponse;

    [SerializeField]
    protected bool spinResponse;

    [SerializeField]
    protected bool polarityResponse;

    /// <summary>
    /// Defaults that stay in place until the matching handler first runs.
    /// </summary>
    protected Polarity savedPolarity = Polarity.LR;
    protected SpinDisplay savedSpin = SpinDisplay.SideBack;

    protected UnitSystem savedDistanceUnits = UnitSystem.Imperial;
    protected UnitSystem savedSpeedUnits = UnitSystem.Imperial;
    protected UnitDisplaySettings display;
    private void Start()
    {
        // Unity calls OnEnable before Start, so display is already set here; it is fetched again,
        // and then each enabled response gets the current value.
        display = ServiceLocator.Instance.UnitDisplaySettings;


        if (distanceUnitSystemResponse)
            RespondToDistanceUnitSystem(display.SelectedDistanceUnits);

        if (speedUnitSystemResponse)
            RespondToSpeedUnitSystem(display.SelectedSpeedUnits);

        if (spinResponse)
            RespondToSpinDisplay(display.SelectedSpinDisplay);

        if (polarityResponse)
            RespondToPolarity(display.SelectedPolarity);
    }

    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(.5f);
        display = ServiceLocator.Instance.UnitDisplaySettings;


        if (distanceUnitSystemResponse)
            RespondToDistanceUnitSystem(display.SelectedDistanceUnits);

        if (speedUnitSystemResponse)
            RespondToSpeedUnitSystem(display.SelectedSpeedUnits);

        if (spinResponse)
            RespondToSpinDisplay(display.SelectedSpinDisplay);

        if (polarityResponse)
            RespondToPolarity(display.SelectedPolarity);
    }

    private void OnEnable()
    {
        display = ServiceLocator.Instance.UnitDisplaySettings;

        // Distance and speed listen to the same unit-system event. Each handler reads its own
        // selected value from the service, so one event refreshes whichever of the two are
        // enabled.
        if (distanceUnitSystemResponse)
            display.NotifyUnitSystemChange += RespondToDistanceUnitSystem;

        if (speedUnitSystemResponse)
            display.NotifyUnitSystemChange += RespondToSpeedUnitSystem;

        if (spinResponse)
            display.NotifySpinDisplayChange += RespondToSpinDisplay;

        if (polarityResponse)
            display.NotifyPolarityChange += RespondToPolarity;
    }

    private void OnDisable()
    {
        if (distanceUnitSystemResponse && display != null)
            display.NotifyUnitSystemChange -= RespondToDistanceUnitSystem;

        if (speedUnitSystemResponse)
            display.NotifyUnitSystemChange -= RespondToSpeedUnitSystem;

        if (spinResponse)
            display.NotifySpinDisplayChange -= RespondToSpinDisplay;

        if (polarityResponse && display != null)
            display.NotifyPolarityChange -= RespondToPolarity;
    }

    protected virtual void RespondToPolarity(Polarity pole)
    {
        savedPolarity = pole;
    }

    protected virtual void RespondToSpinDisplay(SpinDisplay spin)
    {
        savedSpin = spin;
    }

    protected virtual void RespondToDistanceUnitSystem(UnitSystem system)
    {
        // Ignores the argument and reads the service's current distance units, because the same
        // event also drives the speed handler.
        savedDistanceUnits = display.SelectedDistanceUnits;
    }

    protected virtual void RespondToSpeedUnitSystem(UnitSystem system)
    {
        savedSpeedUnits = display.SelectedSpeedUnits;
    }
}
