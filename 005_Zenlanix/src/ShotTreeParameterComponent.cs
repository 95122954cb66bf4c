using Zenlanix.Saving.Components;
using Zenlanix.UiManagment;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class represents the view that will appear in the ParameterArea of the Shot Tree page and will use the repositories that support this view.
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
public class ShotTreeParameterComponent : MonoBehaviour, IPageComponent
{
    /// <summary>
    /// Being a property, this searches the children again on every access. The SerializeField
    /// attribute stores nothing for it.
    /// </summary>
    [SerializeField] private ShotParameterConfigDataModelComponent parameterComponent => GetComponentInChildren<ShotParameterConfigDataModelComponent>();
    bool initialized = false;
    private void OnEnable()
    {
        // Initializes only once. If no child component exists yet, initialization is retried on
        // the next enable.
        if (!initialized)
            Initialize();
    }
    /// <summary>
    /// We can only enable the page when the component is ready. 
    /// To do so we must initialize it after all components that intrest us have been initialzed are done initializing.
    /// </summary>
    public void Initialize()
    {
        if (parameterComponent != null)
        {
            parameterComponent.Initialize();
            initialized = true;
        }
    }
    public GameObject GetPage()
    {
        return gameObject;
    }
}
