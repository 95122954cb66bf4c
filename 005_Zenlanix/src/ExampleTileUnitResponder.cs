/*
 * Example data tile that swaps between two preset value strings, two unit labels and two name
 * labels as the inherited unit, spin and polarity settings change. Each handler calls the base
 * first, then reads the inherited saved fields to pick what to show. Under Sign polarity the
 * left/right label is hidden and alternatePole is put in front of the value. Under LR the label
 * shows startingPole.
 */
using System;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;

public class ExampleTileUnitResponder : UnitsSettingResponder
{
    [SerializeField]
    private TMP_Text nameText;
    [SerializeField]
    private TMP_Text valueText;
    [SerializeField]
    private TMP_Text unitText;
    [SerializeField]
    private TMP_Text LRText;

    [SerializeField] 
    private String startingValue;
    [SerializeField] 
    private String alternateValue;

    [SerializeField] 
    private String startingUnit;
    [SerializeField] 
    private String alternateUnit;

    [SerializeField]
    private String startingPole;
    [SerializeField] 
    private String alternatePole;

    [SerializeField] 
    private String startingSpin;
    [SerializeField] 
    private String alternateSpin;

    /// <summary>
    /// An empty startingPole hides the left/right label from the start.
    /// </summary>
    private void Awake()
    {
        if (startingPole != string.Empty)
        {
            LRText.SetText(startingPole);
        }
        else
        {
            LRText.gameObject.SetActive(false);
        }
        valueText.SetText(startingValue);
        unitText.SetText(LanguageProcessor.GetString(startingUnit));
    }

    /// <summary>
    /// spinResponse chooses which saved setting picks the value: the distance unit system for plain
    /// tiles, or the spin display for spin tiles. Imperial or SideBack give startingValue; anything
    /// else gives alternateValue.
    /// </summary>
    protected override void RespondToPolarity(Polarity pole)
    {
        base.RespondToPolarity(pole);
        switch (pole)
        {
            case Polarity.Sign:
                LRText.gameObject.SetActive(false);
                if (spinResponse == false)
                {
                    // For example, a plain tile with Metric saved shows alternatePole followed by
                    // alternateValue.
                    valueText.SetText(alternatePole + (savedDistanceUnits == UnitSystem.Imperial ? startingValue : alternateValue));
                }
                else
                {
                    valueText.SetText(alternatePole + (savedSpin == SpinDisplay.SideBack ? startingValue : alternateValue));
                }
                break;
            case Polarity.LR:
                LRText.gameObject.SetActive(true);
                LRText.SetText(startingPole);
                if (spinResponse == false)
                {
                    valueText.SetText(savedDistanceUnits == UnitSystem.Imperial ? startingValue : alternateValue);
                }
                else
                {
                    valueText.SetText(savedSpin == SpinDisplay.SideBack ? startingValue : alternateValue);
                }
                break;
        }
    }

    /// <summary>
    /// Spin changes also swap the unit and name labels, localized through LanguageProcessor, and do
    /// not look at spinResponse.
    /// </summary>
    protected override void RespondToSpinDisplay(SpinDisplay spin)
    {
        base.RespondToSpinDisplay(spin);
        switch (spin)
        {
            case SpinDisplay.SideBack:
                if (savedPolarity == Polarity.Sign)
                {
                    valueText.SetText(startingValue);
                    LRText.gameObject.SetActive(false);
                    // Reads back the text just set so the prefix lands in front, giving
                    // alternatePole followed by startingValue.
                    valueText.SetText(alternatePole + valueText.text);
                }
                else
                {
                    valueText.SetText(startingValue);
                    LRText.gameObject.SetActive(true);
                    LRText.SetText(startingPole);
                }
                unitText.SetText(LanguageProcessor.GetString(startingUnit));
                nameText.SetText(LanguageProcessor.GetString(startingSpin));
                break;
            // Total mirrors SideBack but uses alternateValue, alternateUnit and alternateSpin.
            case SpinDisplay.Total:
                if (savedPolarity == Polarity.Sign)
                {
                    valueText.SetText(alternateValue);
                    LRText.gameObject.SetActive(false);
                    valueText.SetText(alternatePole + valueText.text);
                }
                else
                {
                    valueText.SetText(alternateValue);
                    LRText.gameObject.SetActive(true);
                    LRText.SetText(startingPole);
                }
                unitText.SetText(LanguageProcessor.GetString(alternateUnit));
                nameText.SetText(LanguageProcessor.GetString(alternateSpin));
                break;
        }
    }

    /// <summary>
    /// The switch reads the inherited savedDistanceUnits, not the system argument, so it sees that
    /// field as it stands after the base call.
    /// </summary>
    protected override void RespondToDistanceUnitSystem(UnitSystem system)
    {
        base.RespondToDistanceUnitSystem(system);
        switch (savedDistanceUnits)
        {
            case UnitSystem.Imperial:
                // The prefix is added only under Sign; under LR the side is shown by the separate
                // label.
                valueText.SetText((savedPolarity == Polarity.Sign ? alternatePole : "")  + startingValue);
                unitText.SetText(LanguageProcessor.GetString(startingUnit));
                break;
            case UnitSystem.Metric:
                valueText.SetText((savedPolarity == Polarity.Sign ? alternatePole : "") + alternateValue);
                unitText.SetText(LanguageProcessor.GetString(alternateUnit));
                break;
        }
    }

    /// <summary>
    /// Same shape as the distance handler, but driven by savedSpeedUnits and using the same value
    /// and unit strings.
    /// </summary>
    protected override void RespondToSpeedUnitSystem(UnitSystem system)
    {
        base.RespondToSpeedUnitSystem(system);
        switch (savedSpeedUnits)
        {
            case UnitSystem.Imperial:
                valueText.SetText((savedPolarity == Polarity.Sign ? alternatePole : "") + startingValue);
                unitText.SetText(LanguageProcessor.GetString(startingUnit));
                break;
            case UnitSystem.Metric:
                valueText.SetText((savedPolarity == Polarity.Sign ? alternatePole : "") + alternateValue);
                unitText.SetText(LanguageProcessor.GetString(alternateUnit));
                break;
        }
    }
}
