using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// It's a very simple class made for its simple use in a Prefab variant.
/// This prefab is a DropShadow Prefab with this class on it and assigns the dropshadow shit.
/// </summary>
[RequireComponent(typeof(ButtonWithEvents))]
public class DropShadowButtonView : MonoBehaviour
{
    [SerializeField] private DropShadowView dropShadowView;

    private ButtonWithEvents button;

    private void Awake()
    {
        button = GetComponent<ButtonWithEvents>();
    }

    /// <summary>
    /// Awake runs before OnEnable, so button is set when subscribing. Tying the subscription to
    /// enable state means a disabled view ignores interactable changes.
    /// </summary>
    private void OnEnable()
    {
        button.InteractableChanged += HandleOnInteractableChanged;
    }

    private void OnDisable()
    {
        button.InteractableChanged -= HandleOnInteractableChanged;
    }

    /// <summary>
    /// The first state is applied instantly so the shadow does not fade in when first shown.
    /// </summary>
    private void Start()
    {
        if (button.interactable)
        {
            dropShadowView.Show(true);
        }
        else
        {
            dropShadowView.Hide(true);
        }
    }

    private void HandleOnInteractableChanged(bool isInteractable)
    {
        if (isInteractable)
        {
            dropShadowView.Show();
            return;
        }

        dropShadowView.Hide();
    }
}
