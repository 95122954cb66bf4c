/*
 * Base for UI components that react to keys sent by InputActionManager. While enabled, it passes
 * key down and key up events to the subclass, but only if its canvas is interactable and none of
 * the listed groups is. A subclass returns true to claim a key, which marks the key as caught in
 * the InputController for that frame, so listeners that run later skip it. Subclasses use
 * StartCalled, OnEnableCalled and OnDisableCalled in place of the Unity methods.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UIKeyListenerComponent : MonoBehaviour
{
    [SerializeField] private CanvasGroup parentCanvas;
    [SerializeField, Tooltip("Any canvas groups added here will prevent this button from listening to the enter key if they are opened.")]
    private List<CanvasGroup> canvasGroupsThatHideParentCanvas;
    
    protected abstract void StartCalled();
    protected abstract void OnEnableCalled();
    protected abstract void OnDisableCalled();
    protected abstract bool OnKeyDown(KeyCode keyCode);
    protected abstract bool OnKeyUp(KeyCode keyCode);

    /// <summary>
    /// Found once in Start; it records which keys have been caught this frame across all listeners.
    /// </summary>
    private InputController inputController;

    protected void Start()
    {
        inputController = FindObjectOfType<InputController>();
        StartCalled();
    }

    protected void OnEnable()
    {
        InputActionManager.OnKeyDown += OnKeyDownBase;
        InputActionManager.OnKeyUp += OnKeyUpBase;
        OnEnableCalled();
    }

    protected void OnDisable()
    {
        InputActionManager.OnKeyDown -= OnKeyDownBase;
        InputActionManager.OnKeyUp -= OnKeyUpBase;
        OnDisableCalled();
    }
    
    private void OnKeyDownBase(KeyCode keyCode)
    {
        if(IsButtonInteractable())
        {
            // If another listener already caught this key this frame, the subclass isn't asked and
            // keyWasDown stays false.
            bool wasKeyCodeDownCaughtThisFrame = inputController.WasKeyCodeDownCaughtThisFrame(keyCode);
            bool keyWasDown = false;
            if (!wasKeyCodeDownCaughtThisFrame)
            {
                keyWasDown = OnKeyDown(keyCode);
            }

            if (keyWasDown)
            {
                // Claims the key so listeners that run after this one in the same frame skip it.
                inputController.CatchKeyCodeDownThisFrame(keyCode);
            }
        }
    }

    private void OnKeyUpBase(KeyCode keyCode)
    {
        if (IsButtonInteractable())
        {
            bool wasKeyCodeUpCaughtThisFrame = inputController.WasKeyCodeUpCaughtThisFrame(keyCode);
            // Same flow as key down, checked against the separate key-up record.
            bool keyWasUp = false;
            if (!wasKeyCodeUpCaughtThisFrame)
            {
                keyWasUp = OnKeyUp(keyCode);
            }

            if (keyWasUp)
            {
                inputController.CatchKeyCodeUpThisFrame(keyCode);
            }
        }
    }

    /// <summary>
    /// A null parentCanvas counts as interactable, and a null or empty list blocks nothing. With
    /// the parent interactable and one listed group interactable, the result is false.
    /// </summary>
    private bool IsButtonInteractable()
    {
        if (parentCanvas != null && parentCanvas.interactable == false)
        {
            return false;
        }
        if (canvasGroupsThatHideParentCanvas != null)
        {
            foreach (var canvasGroup in canvasGroupsThatHideParentCanvas)
            {
                if (canvasGroup.interactable == true)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
