/*
 * Base for navigator tree nodes with five bindable values: expanded, activated, enabled, selected
 * and a chosen display parameter, all starting at their type defaults. Each setter stores the
 * value and raises PropertyChanged only when it differs from the stored one, sending a fixed name
 * from the constants below.
 */
using System.ComponentModel;

public abstract class BaseNavigatorItem : INotifyPropertyChanged
{
    #region PropertyChanged

    /// <summary>
    /// Raises PropertyChanged with the given name; with no subscribers the null-conditional call
    /// does nothing.
    /// </summary>
    protected void OnPropertyChanged(string name)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Names sent in change notices; the display parameter reports as "Parameter", not as
    /// chosenDisplayParameter, so listeners must match on this string.
    /// </summary>
    private const string ExpandedProperty = "Expanded";
    private const string ActivatedProperty = "Activated";
    private const string EnabledProperty = "Enabled";
    private const string SelectedProperty = "Selected";
    private const string ParameterProperty = "Parameter";

    #endregion

    #region Expanded

    private bool _expanded;

    /// <summary>Is this node expanded or opened?</summary>
    public bool Expanded
    {
        get { return _expanded; }
        set
        {
            // Assigning the current value sends no notice, so a two-way binding that writes back
            // the same value does not start a loop.
            if (_expanded != value)
            {
                _expanded = value;
                OnPropertyChanged(ExpandedProperty);
            }
        }
    }
    #endregion

    #region Activated

    private bool _activated;

    /// <summary>Is this node activated for editing?</summary>
    public bool Activated
    {
        get { return _activated; }
        set
        {
            if (_activated != value)
            {
                _activated = value;
                OnPropertyChanged(ActivatedProperty);
            }
        }
    }
    #endregion

    #region Enabled

    private bool _enabled;

/// <summary>
/// Virtual so a derived node can add behaviour; the backing field defaults to false, so a new node
/// is disabled until set.
/// </summary>
public virtual bool Enabled
    {
        get { return _enabled; }
        set
        {
            if (_enabled != value)
            {
                _enabled = value;
                OnPropertyChanged(EnabledProperty);
            }
        }
    }

    #endregion

    #region Selected
    private bool _selected;
    public virtual bool Selected
    {
        get { return _selected; }
        set
        {
            if (_selected != value)
            {
                _selected = value;
                OnPropertyChanged(SelectedProperty);
            }
        }
    }

    #endregion

    #region Parameter

    private Zenlanix.UnitDisplay.ShotParameter _parameter;

    public Zenlanix.UnitDisplay.ShotParameter chosenDisplayParameter
    {
        get { return _parameter; }
        set
        {
            if (_parameter != value)
            {
                _parameter = value;
                OnPropertyChanged(ParameterProperty);
            }
        }
    }

    #endregion
}
