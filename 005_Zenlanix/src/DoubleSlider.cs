// A range slider with a lower and an upper handle (TargetModeEditTargetMenuController, random target distance).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Two sliders over the same range; the lower one never passes the upper one. OnValueChanged
/// reports (min, max) whenever either handle moves or SetValues is called.
/// </summary>
public class DoubleSlider : MonoBehaviour
{
    [SerializeField] private Slider _minSlider;
    [SerializeField] private Slider _maxSlider;

    public UnityEvent<float, float> OnValueChanged = new UnityEvent<float, float>();

    public float MinValue => _minSlider.value;
    public float MaxValue => _maxSlider.value;

    private void Awake()
    {
        _minSlider.onValueChanged.AddListener(OnMinChanged);
        _maxSlider.onValueChanged.AddListener(OnMaxChanged);
    }

    private void OnDestroy()
    {
        _minSlider.onValueChanged.RemoveListener(OnMinChanged);
        _maxSlider.onValueChanged.RemoveListener(OnMaxChanged);
    }

    public void SetValues(float minValue, float maxValue)
    {
        _maxSlider.SetValueWithoutNotify(maxValue);
        _minSlider.SetValueWithoutNotify(Mathf.Min(minValue, _maxSlider.value));
        OnValueChanged.Invoke(MinValue, MaxValue);
    }

    private void OnMinChanged(float value)
    {
        if (value > _maxSlider.value)
        {
            _minSlider.SetValueWithoutNotify(_maxSlider.value);
        }

        OnValueChanged.Invoke(MinValue, MaxValue);
    }

    private void OnMaxChanged(float value)
    {
        if (value < _minSlider.value)
        {
            _maxSlider.SetValueWithoutNotify(_minSlider.value);
        }

        OnValueChanged.Invoke(MinValue, MaxValue);
    }
}
