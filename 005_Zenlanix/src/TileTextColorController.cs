/*
 * Styles a toggle tile. When the toggle is on, the selected object shows and the header, value and
 * footer get enabled colors; otherwise the deselected object shows with disabled colors. The color
 * set comes from the current theme: studio colors for the dark theme and high-contrast colors for
 * any other. Clicks also fade the visible image.
 */
using DG.Tweening;
using Zenlanix;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Extensions;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TileTextColorController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private TMP_Text header;
    [SerializeField]
    private TMP_Text value;
    [SerializeField]
    private TMP_Text footer;
    [SerializeField]
    private TileColors _tileHighContrastColors;
    [SerializeField]
    private TileColors _tileStudioColors;
    [SerializeField]
    private GameObject selectedObj;
    [SerializeField]
    private Image selectedImage;
    [SerializeField]
    private GameObject deselectedObj;
    [SerializeField]
    private Image deselectedImage;

    private const float DeselectAlpha = 0.3f;
    private const float SelectAlpha = 1;
    private const float AnimationDuration = 0.5f;

    /// <summary>
    /// Holds one color per text for each state, serialized so both sets can be edited in the
    /// Inspector.
    /// </summary>
    [Serializable]
    public struct TileColors
    {
        public Color headerEnableColor;
        public Color footerEnableColor;
        public Color valueEnableColor;

        public Color headerDisableColor;
        public Color footerDisableColor;
        public Color valueDisableColor;
    }

    private void Awake()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Start()
    {
        // Applies the toggle state again after the first OnEnable, using the theme current at that
        // point.
        OnValueChanged(toggle.isOn);
    }

    private void OnEnable()
    {
        OnValueChanged(toggle.isOn);
        // The listener added here is removed in OnDisable, so each enable adds it once.
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnDisable()
    {
        toggle.onValueChanged.RemoveListener(OnValueChanged);
    }

    /// <summary>
    /// Called by the toggle on every change, and on Start and enable, to sync the visuals.
    /// </summary>
    public void OnValueChanged(bool state)
    {
        if (state)
        {
            SetEnabled();
        }
        else
        {
            SetDisabled();
        }
    }

    public void SetEnabled()
    {
        deselectedObj.SetActive(false);
        selectedObj.SetActive(true);
        
        // The check is on the exact type, so a subclass of DarkColorTheme gets the high-contrast
        // colors.
        if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme))
        {
            header.color = _tileStudioColors.headerEnableColor;
            value.color = _tileStudioColors.valueEnableColor;
            footer.color = _tileStudioColors.footerEnableColor;
        }
        else
        {
            header.color = _tileHighContrastColors.headerEnableColor;
            value.color = _tileHighContrastColors.valueEnableColor;
            footer.color = _tileHighContrastColors.footerEnableColor;
        }
    }

    public void SetDisabled()
    {
        selectedObj.SetActive(false);
        deselectedObj.SetActive(true);
        
        if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme))
        {
            header.color = _tileStudioColors.headerDisableColor;
            value.color = _tileStudioColors.valueDisableColor;
            footer.color = _tileStudioColors.footerDisableColor;
        }
        else
        {
            header.color = _tileHighContrastColors.headerDisableColor;
            value.color = _tileHighContrastColors.valueDisableColor;
            footer.color = _tileHighContrastColors.footerDisableColor;
        }
    }

    public void FadeImage()
    {
        if (toggle.isOn)
        {
            // Only one image fades per click. On fades the selected image to full alpha and off
            // fades the deselected image to 0.3, each over half a second.
            selectedImage.DOFade(SelectAlpha, AnimationDuration);
        }
        else
        {
            deselectedImage.DOFade(DeselectAlpha, AnimationDuration);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FadeImage();
    }
}
