/*
 * A clickable colour swatch: Color reads and writes the swatch image, IsSelected swaps which of
 * two marker images is shown, and each click is forwarded through ButtonClicked with the button
 * itself as sender.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _colorImage;
    [SerializeField] private Image _selectedImage;
    [SerializeField] private Image _normalImage;

    private bool _isSelected = false;
    
    public Color Color { get => _colorImage.color; set => _colorImage.color = value; }

    public event System.Action<ColorButton> ButtonClicked;

    public bool IsSelected
    {
        get => _isSelected;
        // After any assignment exactly one of the two marker images is active, even when the value
        // does not change.
        set
        {
            _isSelected = value;
            _selectedImage.gameObject.SetActive(value);
            _normalImage.gameObject.SetActive(!value);
        }
    }
    
    private void Awake()
    {
        _button.onClick.AddListener(() =>
        {
            ButtonClicked?.Invoke(this);
        });
    }
}
