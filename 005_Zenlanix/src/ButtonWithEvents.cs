/*
 * Extends the Unity button so that setting interactable through this type raises
 * InteractableChanged with the new value, but only when the value actually changes.
 */
using System;
using UnityEngine.UI;

public class ButtonWithEvents : Button
{
    public event Action<bool> InteractableChanged;

    public new bool interactable
    {
        get => base.interactable;
        set
        {
            if (value != interactable)
            {
                base.interactable = value;

                OnInteractableChanged(base.interactable);
            }
        }
    }

    protected void OnInteractableChanged(bool interactable)
    {
        InteractableChanged?.Invoke(interactable);
    }
}
