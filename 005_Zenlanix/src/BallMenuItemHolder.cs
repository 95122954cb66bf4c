/*
 * Applies the ball tab's color settings to its toggle graphics and page headers. SetColors paints
 * every toggle in both toggle sets with the inactive palette and the headers with the header
 * color. SetColorsForSelectedTab and SetColorsToNormalizedToTab each repaint one set so that the
 * chosen toggle's label and icon take the active colors. Each set is four parallel arrays walked
 * with one shared index.
 */
using Zenlanix.Global.Settings;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BallMenuItemHolder
{
    /// <summary>
    /// The four arrays of each toggle set are indexed together by the loop over that set's text
    /// array, so the icon, background and knob arrays must be at least as long as their text array.
    /// </summary>
    [SerializeField] private Graphic[] _pageElements;
    [SerializeField] private Graphic[] _toggleText;
    [SerializeField] private Graphic[] _toggleIcon;
    [SerializeField] private Graphic[] _toggleBackground;
    [SerializeField] private Graphic[] _toggleKnob;
    [SerializeField] private Graphic[] _normalizedToToggleText;
    [SerializeField] private Graphic[] _normalizedToToggleIcon;
    [SerializeField] private Graphic[] _normalizedToToggleBackground;
    [SerializeField] private Graphic[] _normalizedToToggleKnob;
    
    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;

    public void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        // Null settings leave every graphic unchanged.
        if (colorSettings == null)
            return;
        
        _colorSettings = colorSettings;
        
        for (int i = 0; i < _toggleText.Length; i++)
        {
            _toggleText[i].color = colorSettings.BallToggleLabel;
            _toggleIcon[i].color = colorSettings.BallToggleIcon;
            _toggleBackground[i].color = colorSettings.BallToggleBackground;
            _toggleKnob[i].color = colorSettings.BallToggleKnobBackground;
        }
        for (int i = 0; i < _normalizedToToggleText.Length; i++)
        {
            _normalizedToToggleText[i].color = colorSettings.BallToggleLabel;
            _normalizedToToggleIcon[i].color = colorSettings.BallToggleIcon;
            _normalizedToToggleBackground[i].color = colorSettings.BallToggleBackground;
            _normalizedToToggleKnob[i].color = colorSettings.BallToggleKnobBackground;
        }
        for (int i = 0; i < _pageElements.Length; i++)
        {
            _pageElements[i].color = colorSettings.HeaderText;
        }
    }

    public void SetColorsForSelectedTab(ClubsAndTagsSelectionMenuColorSettings colorSettings, CurrentBallNormalizationlGroup group)
    {
        if (colorSettings == null)
            return;

        _colorSettings = colorSettings;
        // The enum value is shifted down by one to index the toggles: a group whose integer value
        // is 1 highlights index 0, and a value of 0 gives -1, which matches no index, so all
        // toggles keep the normal colors.
        var selectedGroup = (int) group - 1;
        for (int i = 0; i < _toggleText.Length; i++)
        {
            _toggleText[i].color = i == selectedGroup
                ? colorSettings.BallToggleLabelActive
                : colorSettings.BallToggleLabel;
            _toggleIcon[i].color = i == selectedGroup
                ? colorSettings.BallToggleIconActive
                : colorSettings.BallToggleIcon;
            // Background and knob get the same colors whether or not the toggle is chosen; only
            // the label and icon mark the choice.
            _toggleBackground[i].color = colorSettings.BallToggleBackground;
            _toggleKnob[i].color = colorSettings.BallToggleKnobBackground;
        }
    }

    public void SetColorsToNormalizedToTab(ClubsAndTagsSelectionMenuColorSettings colorSettings, NormalizeToBallType type)
    {
        if (colorSettings == null)
            return;
        
        _colorSettings = colorSettings;
        // Uses the same one-based mapping as the current-ball tab, applied to the normalized-to
        // toggle set.
        var selectedGroup = (int) type - 1;
        for (int i = 0; i < _normalizedToToggleText.Length; i++)
        {
            _normalizedToToggleText[i].color = i == selectedGroup
                ? colorSettings.BallToggleLabelActive
                : colorSettings.BallToggleLabel;
            _normalizedToToggleIcon[i].color = i == selectedGroup
                ? colorSettings.BallToggleIconActive
                : colorSettings.BallToggleIcon;
            _normalizedToToggleBackground[i].color = colorSettings.BallToggleBackground;
            _normalizedToToggleKnob[i].color = colorSettings.BallToggleKnobBackground;
        }
    }
}
