using Zenlanix.EventSystem;
using UnityEngine;

/// <summary>
/// This class is meant to establish "first time user" or "tutorial mode" features and behavior when the setup club page
/// is shown, and Ellipses are toggled off.
/// </summary>
[RequireComponent(typeof(EditShotGroupUIComponent))]
public class GenerateDefaultShotGroupComponent : MonoBehaviour
{

    /// <summary>
    /// Requests a new default shot group as soon as the page starts.
    /// </summary>
    private void Start()
    {
        SetupDefaultGroup();
    }

    public void SetupDefaultGroup()
    {
        EventManager.Instance.Invoke<OnSetupNewShotGroupEvent>();
    }
}
