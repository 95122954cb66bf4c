/*
 * Colour asset for the clubs and tags selection menu. It holds plain Colors for single-state
 * elements and ColorBlocks for buttons whose colour changes with interaction state. It has no
 * logic; all values are set on the asset in the editor and read by the menu's views.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Global.Settings
{
   /// <summary>
   /// Colour asset for the clubs and tags selection menu, created from the Zenlanix/Colors asset
   /// menu.
   /// </summary>
   [CreateAssetMenu(fileName = "ClubsAndTagsSelectionMenuColorSettings", menuName = "Zenlanix/Colors/ClubsAndTagsSelectionMenuColorSettings")]
   public class ClubsAndTagsSelectionMenuColorSettings: ScriptableObject
   {
      /// <summary>
      /// Two separate backgrounds: the whole menu and the shot-group area.
      /// </summary>
      [SerializeField] public Color MainBackgroundColor;
      [SerializeField] public Color ShotGroupBackgroundColor;

      [SerializeField] public Color HeaderText;

      [SerializeField] public Color ShotgroupHeaderText;

      /// <summary>
      /// Text colours only; the Cancel and Apply button tints are the ColorBlocks further down.
      /// </summary>
      [SerializeField] public Color CancelTextNormal;
      [SerializeField] public Color ApplyTextNormal;

      /// <summary>
      /// Separate normal and selected text colours let a toggle's label show its state apart from
      /// the checkmark.
      /// </summary>
      [SerializeField] public Color ToggleTextNormal;
      [SerializeField] public Color ToggleTextSelected;
      [SerializeField] public Color ToggleCheckmarkColor;
      
      //New Norm LFT Toggle
      [Header("Normalization LFM Toggle")]
      [SerializeField] public Color NormalizationLFTToggleOn;
      /// <summary>
      /// On and off colours for the newer normalization toggle; the legacy slider fields below stay
      /// alongside it.
      /// </summary>
      [SerializeField] public Color NormalizationLFTToggleOff;

      //Legacy Norm Toggle
      [Header("Normalization Toggle")]
      [SerializeField] public Color NormalizationTextNormal;
      /// <summary>
      /// The legacy slider colours its knob and its track separately for the on and off states.
      /// </summary>
      [SerializeField] public Color NormalizationSliderButtonOn;
      [SerializeField] public Color NormalizationSliderButtonOff;
      [SerializeField] public Color NormalizationSliderBackgroundOn;
      [SerializeField] public Color NormalizationSliderBackgroundOff;

      //Ball Selection
      [Header("Ball Selection")]
      [SerializeField] public Color BallSelectionButtonTextNormal;
      /// <summary>
      /// Text colour for a selected ball button; its background tint comes from the ColorBlock that
      /// follows.
      /// </summary>
      [SerializeField] public Color BallSelectionButtonTextSelected;
      /// <summary>
      /// ColorBlocks carry normal, highlighted, pressed, selected and disabled tints, for use on
      /// Unity Selectable components.
      /// </summary>
      [SerializeField] public ColorBlock BallSelectionButtonColorBlock;

      //Close Button
      [Header("Close Icon")]
      [SerializeField] public ColorBlock CloseIconColorBlock;
      
      //Cancel Button
      [Header("Cancel Button")]
      [SerializeField] public ColorBlock CancelButtonColorBlock;

      //Apply Button
      [Header("Apply Button")]
      [SerializeField] public ColorBlock ApplyButtonColorBlock;

      //Club Items
      [Header("Club Item")]
      [SerializeField] public Color ClubItemNormalText;
      /// <summary>
      /// Selected text and checkmark colours for club items; their background is a ColorBlock so it
      /// follows interaction state.
      /// </summary>
      [SerializeField] public Color ClubItemSelectedText;
      [SerializeField] public Color ClubItemCheckmark;
      [SerializeField] public ColorBlock ClubItemNormalBackground;

      // Tags Panel
      [Header("Tags Panel")]
      [SerializeField] public Color SearchbarTextColor;
      [SerializeField] public Color SearchbarPlaceholderColor;
      [SerializeField] public Color SearchbarBackgroundColor;
      [SerializeField] public Color SearchbarIconColor;
      [SerializeField] public Color TagsHeaderColor;
      [SerializeField] public Color ToggleKnobColor;
      [SerializeField] public Color ToggleLabelColor;
      
      // Tag Panel Tabs
      [Header("Tags Panel Tabs")]
      [SerializeField] public Color TabDefaultBackgroundColor;
      /// <summary>
      /// Tab labels and arrows switch between normal and selected colours.
      /// </summary>
      [SerializeField] public Color TabNameNormal;
      [SerializeField] public Color TabNameSelected;
      [SerializeField] public Color TabArrowNormal;
      [SerializeField] public Color TabArrowSelected;
      
      //Tag items
      [Header("Tag Items")]
      [SerializeField] public Color TagName;
      /// <summary>
      /// Separate colours for a tag's favourite marker when it is off and on.
      /// </summary>
      [SerializeField] public Color TagFavoriteDisabled;
      [SerializeField] public Color TagFavoriteEnabled;
      
      //Search Button
      [Header("Search Button")]
      [SerializeField] public ColorBlock SearchButton;
      
      //Balls colors
      [Header("Balls colors")]
      [SerializeField] public Color BallToggleBackground;
      /// <summary>
      /// Ball toggle parts each have plain and Active variants for the label and icon.
      /// </summary>
      [SerializeField] public Color BallToggleKnobBackground;
      [SerializeField] public Color BallToggleIcon;
      [SerializeField] public Color BallToggleIconActive;
      [SerializeField] public Color BallToggleLabel;
      [SerializeField] public Color BallToggleLabelActive;
   }
}
