/*
 * Pairs an input field with a reset button that shows only while the field holds non-whitespace
 * text. Each edit sets the button's visibility, and clicking it clears the text and hides the
 * button. Listeners are added in Awake and removed in OnDestroy.
 */
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages input field with reset button funcionality.
/// </summary>
public class ResetInputFieldComponent : MonoBehaviour
{
    [SerializeField] private Button _resetButton;

    [SerializeField] private TMP_InputField _inputField;

    private void Awake()
    {
        ExtensionMethods.HandleNullChecks(_resetButton, _inputField);

        _inputField.onValueChanged.AddListener((value) => { ActivateResetButton(_inputField.text); });
        _resetButton.onClick.AddListener(() => { ResetInput(); });
        // Clears any serialized text so the field starts empty with the button hidden.
        ResetInput();
    }

    private void OnDestroy()
    {
        _inputField.onValueChanged.RemoveAllListeners();
        _resetButton.onClick.RemoveAllListeners();
    }

    private void ActivateResetButton(string value)
    {
        // Text made only of spaces counts as empty, so the button stays hidden for it.
        if (!string.IsNullOrWhiteSpace(value))
        {
            _resetButton.gameObject.SetActive(true);
        }
        else
        {
            _resetButton.gameObject.SetActive(false);
        }
    }

    private void ResetInput()
    {
        _inputField.text = string.Empty;
        // Hidden directly so the button is hidden even without the value-changed handler.
        _resetButton.gameObject.SetActive(false);
    }
}
