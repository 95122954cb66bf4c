/*
 * Wraps a labelled UI toggle that reports selection changes to caller-supplied callbacks: turning
 * it on passes the label text to the select callback, and turning it off invokes the deselect
 * callback. Callers set the label and toggle group, register the callbacks, and can change the
 * state with or without notification.
 */
using System;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BrandManagementTypeModelToggle : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _label;
    [SerializeField]
    private Toggle _toggle;

    private Action<string> _selectAction;
    private Action _deselectAction;

    private void Awake()
    {
        ExtensionMethods.HandleNullChecks(_label, _toggle);
        _toggle.onValueChanged.AddListener(SelectToggle);
    }

    public void SetToggle(string name, ToggleGroup toggleGroup)
    {
        _label.text = name;
        _toggle.group = toggleGroup;
    }

    public void SetSelectAction(Action<string> selectAction, Action deselectAction)
    {
        _selectAction = selectAction;
        _deselectAction = deselectAction;
    }

    public bool IsToggleSelected()
    {
        return _toggle.isOn;
    }
    
    public void DeselectTogleWithoutNotif()
    {
        // Bypasses onValueChanged, so neither callback fires.
        _toggle.SetIsOnWithoutNotify(false);
    }

    public void SetActive(bool isActive)
    {
        _toggle.gameObject.SetActive(isActive);
    }

    public string GetToggleName()
    {
        return _label.text;
    }

    public void SetToggleState(bool isSelected)
    {
        // Unlike DeselectTogleWithoutNotif, this raises onValueChanged when the value actually
        // changes, which reaches SelectToggle and one of the callbacks.
        _toggle.isOn = isSelected;
    }

    private void SelectToggle(bool isOn)
    {
        if (isOn)
        {
            _selectAction?.Invoke(_label.text);
        }
        else
        {
            _deselectAction?.Invoke();
        }
    }
    
}
