/*
 * Drag handling for a tag that passes begin-drag, end-drag and pointer-enter events to the base
 * drag logic only while the tag group on the same object is in editing mode.
 */
using Zenlanix.Tags;
using UnityEngine;
using UnityEngine.EventSystems;


public class TagDragComponent : DragComponent
{
    [SerializeField] private TagGroupComponent groupComponent;
    
    private void Awake ()
    {
        // On Awake the serialized reference is replaced with the component found on this object.
        groupComponent = GetComponent<TagGroupComponent>();
    }

    public override void OnBeginDrag (PointerEventData eventData)
    {
        if (groupComponent.IsEditing)
        {
            base.OnBeginDrag(eventData);    
        }
        
    }
    
    public override void OnEndDrag (PointerEventData eventData)
    {
        if (groupComponent.IsEditing)
        {
            base.OnEndDrag(eventData);
        }
    } 
    
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (groupComponent.IsEditing)
        {
            base.OnPointerEnter(eventData);
        }
        
    }
}
