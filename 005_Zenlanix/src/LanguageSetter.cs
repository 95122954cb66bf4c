/*
 * One language button in the settings list; a click passes its language to the controller.
 * SetHighlight shows or hides the highlight object and recolors both texts: from the high-contrast
 * set when the theme is exactly WhiteColorTheme, otherwise from the studio set. The chosen state
 * is stored so that theme changes and OnEnable can re-apply it. A hover overlay, wired through
 * EventTrigger entries in Awake, appears on pointer enter unless the button is highlighted.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.ColorChangeSystem.ColorThemes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(EventTrigger))]
public class LanguageSetter : MonoBehaviour
{
    [SerializeField]
    private Button _languageButton;

    [SerializeField]
    private LanguageController _controller;

    [SerializeField]
    private GameObject _highlight;

    [SerializeField]
    private GameObject _hover;
    /// <summary>
    /// Compared by plain string equality with the language model's selected language, so it must
    /// match that spelling exactly.
    /// </summary>
    [SerializeField]
    private string _setLanguage = "English";
    public string LanguageSet => _setLanguage;

    [SerializeField]
    private TMP_Text _textTranslated;

    [SerializeField]
    private TMP_Text _textNative;

    [Header("Studio Colors")] 
    [SerializeField]
    private Color _normalLanguageTextStudioColor;
    
    [SerializeField] 
    private Color _selectedTextStudioColor;
    
    [SerializeField]
    private Color _textNativeStudioColor;
    
    [Header("High Contrast Colors")]
    [SerializeField] 
    private Color _selectedTextHighContrastColor;

    [SerializeField] 
    private Color _normalTextHighContrastColor;

    [SerializeField]
    private Color _textNativeHighContrastColor;

    /// <summary>
    /// Last highlight state, re-applied with the current theme's colors.
    /// </summary>
    private bool _currentState;
    
    private EventTrigger.Entry _pointerEnterEntry;
    private EventTrigger.Entry _pointerExitEntry;
    
    private void Awake()
    {
       new Object[] { _languageButton, _controller, _highlight, _textNative, _textTranslated }.HandleNullChecks();
       _languageButton.onClick.AddListener(SetLanguage);

       IColorThemeController colors = ServiceLocator.Instance.ColorChangeController;
       // Subscribed here and removed in OnDestroy through the same service locator lookup.
       colors.OnChangeColorTheme += UpdateColorTheme;

       EventTrigger eventTrigger = gameObject.GetComponent<EventTrigger>();

       // The entries are kept in fields so OnDestroy can clear their listeners.
       _pointerEnterEntry = new EventTrigger.Entry();
       _pointerEnterEntry.eventID = EventTriggerType.PointerEnter;
       _pointerEnterEntry.callback.AddListener(_ => OnPointerEnter());
       eventTrigger.triggers.Add(_pointerEnterEntry);
       
       _pointerExitEntry = new EventTrigger.Entry();
       _pointerExitEntry.eventID = EventTriggerType.PointerExit;
       _pointerExitEntry.callback.AddListener(_ => OnPointerExit());
       eventTrigger.triggers.Add(_pointerExitEntry);
    }

    private void OnDestroy()
    {
        _languageButton.onClick.RemoveAllListeners();
        IColorThemeController colors = ServiceLocator.Instance.ColorChangeController;
        colors.OnChangeColorTheme -= UpdateColorTheme;
        _pointerEnterEntry.callback.RemoveAllListeners();
        _pointerExitEntry.callback.RemoveAllListeners();
    }

    /// <summary>
    /// Re-applies the stored state's colors for the current theme on each enable.
    /// </summary>
    private void OnEnable()
    {
      UpdateColorTheme();
    }
    
    public void SetHighlight(bool on)
    {
        if(_highlight)
            _highlight?.SetActive(on);

        // This is an exact type match, so a subclass of WhiteColorTheme gets the studio colors.
        if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(WhiteColorTheme))
        {
            switch (on)
            {
                case true:
                    _textTranslated.color = _selectedTextHighContrastColor;
                    _textNative.color = _selectedTextHighContrastColor;
                    break;
                // When unselected, the native-language text takes its own color rather than the
                // translated text's color.
                case false:
                    _textTranslated.color = _normalTextHighContrastColor;
                    _textNative.color = _textNativeHighContrastColor;
                    break;
            }
        }
        else
        {
            switch (on)
            {
                case true:
                    _textTranslated.color = _selectedTextStudioColor;
                    _textNative.color = _selectedTextStudioColor;
                    break;
                case false:
                    _textTranslated.color = _normalLanguageTextStudioColor;
                    _textNative.color = _textNativeStudioColor;
                    break;
            }
        }
        _currentState = on;
    }

    private void OnPointerEnter()
    {
        // A highlighted button shows no hover. Turning the highlight on does not hide a hover
        // already showing; only pointer exit does.
        if (_highlight.activeSelf)
        {
            return;
        }
        _hover.SetActive(true);
    }

    private void OnPointerExit()
    {
        _hover.SetActive(false);
    }

    private void UpdateColorTheme()
    {
        SetHighlight(_currentState);
    }

    private void SetLanguage()
    {
        // With no controller assigned, the click does nothing.
        _controller?.SetLanguage(_setLanguage);
    }
}
