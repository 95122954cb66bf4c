/*
 * Shows one of two Images according to a Toggle's value: the selected image when on and the
 * unselected image when off. Start applies the current value once, since the listener only catches
 * later changes. Each setter tolerates a missing image.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Extensions;

[RequireComponent(typeof(Toggle))]
public class ToggleSwapImageComponent : MonoBehaviour
{
    [SerializeField]
    private Image _selectedImage;

    [SerializeField] 
    private Image _unselectedImage;

    [SerializeField]
    private Toggle _toggle;

    private void Awake()
    {
        ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _selectedImage, _unselectedImage, _toggle });
    }

    private void Start()
    {
        HandleOnValueChanged(_toggle.isOn);  
    }

    private void OnEnable()
    {
        // Adding the listener in OnEnable and removing it in OnDisable keeps exactly one
        // registration across enable cycles.
        _toggle.onValueChanged.AddListener(HandleOnValueChanged);   
    }

    private void OnDisable()
    {
        _toggle.onValueChanged.RemoveListener(HandleOnValueChanged);
    }

    public void HandleOnValueChanged(bool isOn)
    {
        if (isOn)
        {
            SetEnableSelected(true);
            SetEnableUnselected(false);
        }
        else
        {
            SetEnableSelected(false);
            SetEnableUnselected(true);
        }
    }

    public void SetEnableSelected(bool isEnabled)
    {
        if (_selectedImage != null)
        {
            _selectedImage.enabled = isEnabled;   
        }
    }

    public void SetEnableUnselected(bool isEnabled)
    {
        if (_unselectedImage != null)
        {
            _unselectedImage.enabled = isEnabled;   
        }
    }
}
