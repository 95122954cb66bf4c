using UnityEngine;
using Zenlanix.EventSystem;

/// <summary>
/// Allows for the dynamic construction of togglable values
/// </summary>
public class ViewParameterConfigController : MonoBehaviour
{
    /// <summary>
    /// Parent for the panels
    /// </summary>
    [SerializeField] public GameObject draggableArea;
    /// <summary>
    /// Object to construct
    /// </summary>
    [SerializeField] private GameObject draggableObject;
    /// <summary>
    /// The rect transform of the draggable area
    /// </summary>
    public static Transform PanelsParent;

    /// <summary>
    /// Initialization
    /// </summary>
    public void Init()
    {
        // The first call to Init wins: PanelsParent is static, so every later instance keeps the
        // area set by the first one.
        if (PanelsParent == null)
        {
            PanelsParent = draggableArea.transform;
        }

    }
      
    /// <summary>
    /// Handle the creation of a draggable
    /// </summary>
    /// <param name="display">The shot parameter to display</param>
    /// <param name="toggle">The toggle associated with the shot parameter range</param>
    /// <param name="parameter">The shot parameter</param>
    /// <param name="parameterOrigin">The area of the UI that the parameter is coming from</param>
    public void CreateDraggable(string display, GameObject toggle, Zenlanix.UnitDisplay.ShotParameter parameter, Zenlanix.UnitDisplay.ParameterOrigin parameterOrigin,bool isSecondScreen=false)
    {

        // Each call adds a new panel under the draggable area and links it back to the toggle, so
        // calling twice for one toggle leaves two panels and the toggle keeps only the second.
        ParameterDragComponent parameterDrag = Instantiate(draggableObject, draggableArea.transform).GetComponent<ParameterDragComponent>();
        parameterDrag.Initialize(display, toggle, parameter, parameterOrigin,isSecondScreen);
        toggle.GetComponent<ParameterToggleComponent>().parameterDragComponent = parameterDrag;
        // Second-screen panels do not raise the table change event; only the main table reacts to
        // new panels.
        if (!isSecondScreen)
        {
            Zenlanix.EventSystem.EventManager.Instance.Invoke<OnTableParametersChangedEvent>();
        }
    }
    
}
