/*
 * Binds one club to a list row that carries a Toggle. Initialize stores the club, shows its name
 * and caches the Toggle; Setup then subscribes to colour settings and toggle changes, so the name
 * colour follows the toggle state once settings have arrived.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Extensions;
using Zenlanix.Global.Settings;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

[RequireComponent(typeof(Toggle))]
public class ClubItemComponent : MonoBehaviour
{
    [SerializeField] private Selectable _background;
    [SerializeField] private Image _checkmark;
    [SerializeField] private TMP_Text _clubName;

    private Toggle _toggle;
    public Toggle GetToggle => _toggle;
    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;

    /// <summary>
    /// Holds the same reference as the SubMenu
    /// </summary>
    public Club Club { get; private set; } 

    void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }
 
    /// <summary>
    /// Initialize component data
    /// </summary>
    public Toggle Initialize(Club club)
    {
        Club = club; // Maintaining a reference to Club is Necessary here to give each item ownership of the data passed
        _clubName.text = Club.ClubName;
        // RequireComponent guarantees a Toggle on this object, so TryGetComponent fills _toggle.
        TryGetComponent(out _toggle);

        return _toggle;
    }
    
    /// <summary>
    /// Must follow Initialize, which caches the Toggle subscribed to here.
    /// </summary>
    public void Setup(IClubsAndTagsSelectionMenuColorsDataSource colorDataSource)
    {
        colorDataSource.OnColorSettingsChangeObservable.Subscribe(SetColors).AddTo(this);
        _toggle.OnValueChangedAsObservable().Subscribe(ToggleColorHandler).AddTo(this);
    }

    private void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        if (colorSettings == null)
        {
            return;
        }

        _colorSettings = colorSettings;

        _background.colors = colorSettings.ClubItemNormalBackground;
        _checkmark.color = colorSettings.ClubItemCheckmark;
        _clubName.color = _toggle.isOn ? colorSettings.ClubItemSelectedText : colorSettings.ClubItemNormalText;
    }

    private void ToggleColorHandler(bool isOn)
    {
        // Before settings arrive, the text keeps its colour; SetColors later picks the colour from
        // the toggle state.
        if (_colorSettings != null)
        {
            _clubName.color = isOn ? _colorSettings.ClubItemSelectedText : _colorSettings.ClubItemNormalText;
        }
    }
}
