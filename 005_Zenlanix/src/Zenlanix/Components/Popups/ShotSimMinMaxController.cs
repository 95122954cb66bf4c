/*
 * Binds a UI Toolkit container's Label and two TextFields through QuickEye query attributes and
 * shows a titled minimum and maximum pair for one shot field, which callers read back as floats.
 */
using System;
using QuickEye.UIToolkit;
using UnityEngine.UIElements;

namespace Zenlanix.Components.Popups
{
  public class ShotSimMinMaxController
  {
    [Q("Label")]
    private Label _label;

    [Q("MinValue")]
    private TextField _minValue;

    [Q("MaxValue")]
    private TextField _maxValue;
    private VisualElement _container;
    private ShotFieldType _shotFieldType;

    public ShotSimMinMaxController(ShotFieldType shotFieldType, VisualElement container, string title, float minValue, float maxValue)
    {
      _container = container;
      // Fills the [Q] fields; it must run before the label and text fields are touched below.
      _container.AssignQueryResults(this);
      _shotFieldType = shotFieldType;

      _label.text = title;
      // SetValueWithoutNotify updates the text without firing change callbacks.
      _minValue.SetValueWithoutNotify(minValue.ToString());
      _maxValue.SetValueWithoutNotify(maxValue.ToString());
    }

    public void SetMaxVisible(bool isVisible)
    {
      // Only hides the field; GetValues still returns its value.
      _maxValue.visible = isVisible;
    }

    public void SetValues(Tuple<float, float> values)
    {
      var minValue = values.Item1;
      var maxValue = values.Item2;
      _minValue.SetValueWithoutNotify(minValue.ToString());
      _maxValue.SetValueWithoutNotify(maxValue.ToString());
    }

    public Tuple<float, float> GetValues()
    {
      var minValue = 0f;
      var maxValue = 0f;
      // TryParse sets the output to 0 on failure, so text like "abc" or an empty field reads as 0.
      float.TryParse(_minValue.value, out minValue);
      float.TryParse(_maxValue.value, out maxValue);
      return new Tuple<float, float>(minValue, maxValue);
    }
  }
}
