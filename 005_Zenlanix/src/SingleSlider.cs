/*
 * Wraps a Slider, exposing its interactable state, value and whole-number mode, and wires a
 * caller's value-change callback.
 */
using Zenlanix;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

[RequireComponent(typeof(Slider))]
public class SingleSlider : MonoBehaviour
{
    [SerializeField] private TMP_Text _label;
    [SerializeField] private Slider _slider;

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    public bool IsEnabled
    {
        get => _slider.interactable;
        set => _slider.interactable = value;
    }

    public float Value
    {
        get => _slider.value;
        set
        {
            _slider.value = value;
            // The explicit invoke makes listeners run even when the value did not change. It
            // passes the slider's clamped value: with a range of 0 to 10, setting 12 sends 10.
            _slider.onValueChanged.Invoke(_slider.value);
        }
    }

    public bool WholeNumbers
    {
        get => _slider.wholeNumbers;
        set => _slider.wholeNumbers = value;
    }
    public void Setup(float value, float minValue, float maxValue, UnityAction<float> valueChanged)
    {
        // Setting the range first clamps the value to it. The listeners are added afterwards, so
        // they do not receive this initial value.
        _slider.minValue = minValue;
        _slider.maxValue = maxValue;
        _slider.value = value;
        _slider.onValueChanged.AddListener(SliderOnValueChanged);
        _slider.onValueChanged.AddListener(valueChanged);
    }

    private void SliderOnValueChanged(float sliderValue)
    {

    }
}
