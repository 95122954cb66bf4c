using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allows for Tv+ to control this slider.
/// </summary>
public class SliderHandler : MonoBehaviour
{

    [SerializeField] private Slider slider;
    
    private void Awake()
    {
        slider = GetComponent<Slider>();
    }

    /// <summary>
    /// Sets the value of the slider by delta
    /// </summary>
    /// <param name="delta">Amount to move the slider.</param>
    public void MoveSlider(float delta)
    {
        // Slider clamps the result to its min and max and raises onValueChanged when the value
        // changes.
        slider.value += delta;
    }

}
