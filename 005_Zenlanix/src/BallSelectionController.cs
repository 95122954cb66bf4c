/*
 * Drives one ball button in a selection list that behaves like a radio group. A click flips the
 * button's own on state and publishes its ball id, or -1 when turned off, to one of two shared
 * subjects, chosen by whether it lists current balls or normalize-to balls. It then switches every
 * other member of the shared group list off and recolors them. SetData wires the subjects and may
 * select at once, while SetupColors subscribes to color changes.
 */
using System.Collections.Generic;
using Zenlanix.Global.Settings;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

public class BallSelectionController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _ballName;
    [SerializeField] private Image _ballIcon;
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private Button _ballButton;
    
    private int _ballId;
    
    private Subject<int> _onBallSelected;
    private Subject<int> _onNormalizeBallSelected;
    private List<BallSelectionController> _ballSelectionsGroup = new List<BallSelectionController>();

    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;

    private bool _isOn;
    private bool _isCurrent;
    
    private void Awake()
    {
        // AddTo ties the click subscription to this component, so it ends when the component is
        // destroyed.
        _ballButton.OnClickAsObservable().Subscribe(_ => UserClick()).AddTo(this);
    }
    
    public void AddEventTrigger(EventTriggerType type, System.Action<BaseEventData> action)
    {
        // Each call appends a new entry, reusing an EventTrigger already on the button or adding
        // one; registering the same action twice makes it run twice per event.
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(action.Invoke);
        var trigger = _ballButton.GetComponent<EventTrigger>();
        if (trigger == null)
            trigger = _ballButton.gameObject.AddComponent<EventTrigger>();
        trigger.triggers.Add(entry);
    }

    private void UserClick()
    {
        OnPointerClick(true);
    }

    /// <summary>
    /// A user click toggles, so tapping a ball that is already on turns it off and publishes -1;
    /// calls through Select always force the state on and publish the id.
    /// </summary>
    private void OnPointerClick(bool isUserClick = false)
    {
        if (isUserClick)
        {
            _isOn = !_isOn;
        }
        else
        {
            _isOn = true;
        }
        
        if (_isCurrent)
        {
            if (_isOn)
            {
                _onBallSelected?.OnNext(_ballId);
            }
            else
            {
                _onBallSelected?.OnNext(-1);
            }
        }
        else
        {
            if (_isOn)
            {
                _onNormalizeBallSelected?.OnNext(_ballId);
            }
            else
            {
                _onNormalizeBallSelected?.OnNext(-1);
            }
        }

        SetColors();
        
        // Siblings are only switched off and recolored; they publish nothing, so subscribers see
        // just this button's id or -1.
        foreach (var t in _ballSelectionsGroup)
        {
            if (t == this) continue;
            t._isOn = false;
            t.SetColors();
        }
        SetColors();
    }

    public void Select()
    {
        OnPointerClick();
    }

    public void Deselect()
    {
        _isOn = false;
        SetColors();
    }

    public void SetBallSelectionGroupList(List<BallSelectionController> ballSelectionsGroup) => 
        _ballSelectionsGroup = ballSelectionsGroup;

    public void SetData(int ballId, Subject<int> onBallSelected, Subject<int> onNormalizeBallSelected, bool isCurrent, bool isSelected)
    {
        _ballId = ballId;
        _isCurrent = isCurrent;
        _onBallSelected = onBallSelected;
        _onNormalizeBallSelected = onNormalizeBallSelected;

        // Selecting here runs the full click path, so it publishes and recolors; color settings
        // must already be available at this point.
        if (isSelected)
        {
            Select();
        }
    }

    public void SetBallName(string ballName)
    {
        _ballName.text = ballName;
    }

    public void SetBallIcon(Sprite sprite)
    {
        _ballIcon.sprite = sprite;
    }

    public void SetupColors(IClubsAndTagsSelectionMenuColorsDataSource colorDataSource)
    {
        colorDataSource.OnColorSettingsChangeObservable
            .Subscribe(OnColorSettingsChange)
            .AddTo(this);
        
        SetColors();
    }
    
    private void OnColorSettingsChange(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        if(colorSettings == null)
            return;
        
        _colorSettings = colorSettings;
        SetColors();
    }

    /// <summary>
    /// Reads _colorSettings without a check, so a settings value must have arrived through
    /// OnColorSettingsChange before any path reaches here.
    /// </summary>
    private void SetColors()
    {
        _ballName.color = _isOn
            ? _colorSettings.BallSelectionButtonTextSelected
            : _colorSettings.BallSelectionButtonTextNormal;

        _backgroundImage.color = _isOn
            ? _colorSettings.BallSelectionButtonColorBlock.selectedColor
            : _colorSettings.BallSelectionButtonColorBlock.normalColor;
    }
}
