using Zenlanix.EventSystem;
using Zenlanix.Saving.Components;

/// <summary>
/// Data model component for controlling Main Table shot parameter changes
/// </summary>
public class TableConfigDataModelComponent : ShotParameterConfigDataModelComponent
{
    /// <summary>
    /// Notify event manager of change
    /// </summary>
    protected override void TriggerParametersChanged()
    {
        // Sends the data model itself with the event so listeners get the current table
        // parameters.
        EventManager.Instance.InvokeObject<OnTableParametersChangedEvent>(shotParameterConfigDataModel);
    }
}
