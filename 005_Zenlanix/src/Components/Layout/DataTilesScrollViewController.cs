/*
 * Shows or hides its CanvasGroup each time the bottom-panel visibility event fires, using the bool
 * it carries: true calls ShowAndActivate and false calls HideAndDeactivate. The handler is
 * attached in Awake and detached in OnDestroy.
 */
using Zenlanix.EventSystem;
using UnityEngine;

namespace Components.Layout
{
    /// <summary>
    /// Controls data tile view visibility
    /// </summary>
    public class DataTilesScrollViewController : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;

        private void Awake()
        {
            // Refetches the CanvasGroup on this object at startup, replacing any inspector value;
            // OnValidate does the same in the editor.
            TryGetComponent(out _canvasGroup);
            EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().boolEvent += OnBottomPanelViewChange;
        }

        private void OnValidate()
        {
            TryGetComponent(out _canvasGroup);
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().boolEvent -= OnBottomPanelViewChange;
        }

        private void OnBottomPanelViewChange(bool isVisible)
        {
            if (isVisible)
            {
                _canvasGroup.ShowAndActivate();
            }
            else
            {
                _canvasGroup.HideAndDeactivate();
            }
        }
    }
}
