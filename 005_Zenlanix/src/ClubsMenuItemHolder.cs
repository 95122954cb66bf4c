/*
 * Colors the main clubs, tags and balls selection panel from a settings object. SetColors caches
 * the settings, paints the fixed panel graphics and applies color blocks to the buttons. It then
 * calls UpdateNormalizationToggleColors and SetColorsForSelectedTab. The cached copy lets the
 * normalization slider be recolored later from its toggle's isOn state without passing the
 * settings again. SetToggleState records which tab's label should look selected the next time tab
 * colors are applied.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Global.Settings;
using System;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

[Serializable]
public class ClubsMenuItemHolder
{
    /// <summary>
    /// These Selectable fields receive a whole ColorBlock rather than one color, so each button
    /// shows its own tint for each interaction state.
    /// </summary>
    [SerializeField] private Selectable _applyButtonGraphics;
    [SerializeField] private Selectable _cancelButtonGraphics;
    [SerializeField] private Selectable _closeIcons;
    [SerializeField] private Graphic _mainBackground;
    [SerializeField] private Graphic _shotGroupBackground;
    [SerializeField] private Graphic _shotGroupName;
    [SerializeField] private Graphic _cancelButtonText;
    [SerializeField] private Graphic _applyButtonText;
    [SerializeField] private Graphic _clubToggleLabel;
    [SerializeField] private Graphic _tagToggleLabel;
    [SerializeField] private Graphic _ballToggleLabel;
    [SerializeField] private Graphic _clubToggleCheckmark;
    [SerializeField] private Graphic _tagToggleCheckmark;
    [SerializeField] private Graphic _ballToggleCheckmark;
    [SerializeField] private Graphic _normalizationDataText;
    [SerializeField] private Graphic _normalizationDataIcon;
    [SerializeField] private Graphic _normalizationToggleSliderCircle;
    [SerializeField] private Graphic _normalizationToggleSliderBackground;
    [SerializeField] private Graphic _additionalTagsPanel;
    [SerializeField] private Graphic[] _textHeaders;
    [SerializeField] private Toggle _normalizationToggle;

    private TabsType _tabType;
    private bool _isSelected = true;
    private ClubsAndTagsSelectionMenuColorSettings _cachedColorSettings;

    public void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        // Cached first because UpdateNormalizationToggleColors, called below, reads only the
        // cached settings.
        _cachedColorSettings = colorSettings;
        // Unlike SetColorsForSelectedTab, this method has no null check, so it needs non-null
        // settings.
        _mainBackground.color = colorSettings.MainBackgroundColor;
        _additionalTagsPanel.color = colorSettings.MainBackgroundColor;
        _shotGroupBackground.color = colorSettings.ShotGroupBackgroundColor;
        _closeIcons.colors = colorSettings.CloseIconColorBlock;
        _shotGroupName.color = colorSettings.ShotgroupHeaderText;
        _cancelButtonGraphics.colors = colorSettings.CancelButtonColorBlock;
        _cancelButtonText.color = colorSettings.CancelTextNormal;
        _applyButtonGraphics.colors = colorSettings.ApplyButtonColorBlock;
        _applyButtonText.color = colorSettings.ApplyTextNormal;
        _clubToggleCheckmark.color = colorSettings.ToggleCheckmarkColor;
        _tagToggleCheckmark.color = colorSettings.ToggleCheckmarkColor;
        _ballToggleCheckmark.color = colorSettings.ToggleCheckmarkColor;
        _normalizationDataText.color = colorSettings.NormalizationTextNormal;
        _normalizationDataIcon.color = colorSettings.NormalizationTextNormal;
        
        UpdateNormalizationToggleColors();

        for (int i = 0; i < _textHeaders.Length; i++)
        {
            _textHeaders[i].color = colorSettings.HeaderText;
        }

        SetColorsForSelectedTab(colorSettings);
    }

    /// <summary>
    /// Reads the toggle's current isOn together with the cached settings, so it can be called
    /// whenever the toggle changes, but only after SetColors has run at least once; on gives the On
    /// circle and background colors, off gives the Off ones.
    /// </summary>
    public void UpdateNormalizationToggleColors()
    {
        _normalizationToggleSliderCircle.color = _normalizationToggle.isOn
                ? _cachedColorSettings.NormalizationSliderButtonOn
                : _cachedColorSettings.NormalizationSliderButtonOff;

        _normalizationToggleSliderBackground.color = _normalizationToggle.isOn
                ? _cachedColorSettings.NormalizationSliderBackgroundOn
                : _cachedColorSettings.NormalizationSliderBackgroundOff;
    }

    public void SetColorsForSelectedTab(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        if (colorSettings != null)
        {
            switch (_tabType)
            {
                case TabsType.Clubs:
                    break; 
                case TabsType.Tags:
                   
                    break; 
                case TabsType.Balls:
                    break; 
            }

            // Exactly one of the three labels matches _tabType and gets the selected text color.
            // For example, with Tags the tag label is selected and the club and ball labels are
            // normal. If _tabType is none of the three, all labels stay normal.
            _tagToggleLabel.color = _tabType == TabsType.Tags
                ? colorSettings.ToggleTextSelected
                : colorSettings.ToggleTextNormal;

            _clubToggleLabel.color = _tabType == TabsType.Clubs
                ? colorSettings.ToggleTextSelected
                : colorSettings.ToggleTextNormal;
            _ballToggleLabel.color = _tabType == TabsType.Balls
                ? colorSettings.ToggleTextSelected
                : colorSettings.ToggleTextNormal;
        }
    }

    /// <summary>
    /// Only stores the tab; the labels change on the next SetColors or SetColorsForSelectedTab
    /// call.
    /// </summary>
    public void SetToggleState(TabsType tabType)
    {
        _tabType = tabType;
    }

    public void SetToggleState(bool isSelected)
    {
        _isSelected = isSelected;
    }
}
