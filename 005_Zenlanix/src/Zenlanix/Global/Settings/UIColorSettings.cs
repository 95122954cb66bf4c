/*
 * Colour asset for general UI elements, grouped by interaction state: normal, highlighted,
 * selected and active, each with text, icon and background colours.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Zenlanix.Global.Settings
{
    [CreateAssetMenu(fileName = "UIColorSettings", menuName = "Zenlanix/Colors/UIColorSettings")]
    public class UIColorSettings : ScriptableObject
    {
        [SerializeField] public Color MainBackgroundColor;

        [Header("Normal")]
        [FormerlySerializedAs("NormalTextDark")] public Color NormalText;
        [FormerlySerializedAs("NormalIconDark")] public Color NormalIcon;
        [FormerlySerializedAs("NormalBackgroundDark")] public Color NormalBackground;
        [FormerlySerializedAs("NormalSubMenuBackgroundDark")] public Color NormalSubMenuBackground;
        [SerializeField] public Color HorizontalLineColor;

        [Header("Highlighted")]
        [FormerlySerializedAs("HighlightedTextDark")] public Color HighlightedText;
        [FormerlySerializedAs("HighlightedIconDark")] public Color HighlightedIcon;
        [FormerlySerializedAs("HighlightedBackgroundDark")] public Color HighlightedBackground;

        [Header("Selected")]
        [FormerlySerializedAs("SelectedTextDark")] public Color SelectedText;
        [FormerlySerializedAs("SelectedIconDark")] public Color SelectedIcon;
        [FormerlySerializedAs("SelectedBackgroundDark")] public Color SelectedBackground;

        [Header("Active")]
        [FormerlySerializedAs("ActiveTextDark")] public Color ActiveText;
        [FormerlySerializedAs("ActiveIconDark")] public Color ActiveIcon;
        [FormerlySerializedAs("ActiveBackgroundDark")] public Color ActiveBackground;
    }
}
