using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class is used to link a LayoutDrag to other UI elements. 
/// </summary>
public class LayoutSplitterReference: MonoBehaviour
{
    /// <summary>
    /// Set in the inspector; LayoutSizeLimiter reads it in Awake to find the splitter it follows.
    /// </summary>
    [SerializeField]
    private LayoutDragComponent dragComponent;
    public LayoutDragComponent DragComponent{
        get{ return dragComponent; }
    }
}
