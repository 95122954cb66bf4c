/*
 * Shows one of three visual states for an input field. Normal hides the left indicator and the
 * error icon, Active shows the indicator in the active colour, and Error shows the indicator in
 * the error colour together with the error icon. Unset exists only as the starting value, so the
 * first SetState call always applies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Components.UI
{
    /// <summary>
    /// Component to swap the visual state of an input field
    /// </summary>
    public class InputFieldWithStates : MonoBehaviour
    {
        /// <summary>
        /// Components Tied to this control
        /// </summary>
        [SerializeField]
        private Image leftIndicatorImage;
        [SerializeField]
        private GameObject errorImageObject;
        [SerializeField]
        private Color activeColor;
        [SerializeField]
        private Color errorColor;

        private InputFieldState currentState = InputFieldState.Unset;

        public enum InputFieldState
        {
            Unset = -1,
            Normal,
            Active,
            Error,
        }

        private void OnEnable()
        {
            SetState(InputFieldState.Normal);
        }

        public void SetState(InputFieldState stateNumber)
        {
            InputFieldState newState = stateNumber;

            // Repeating the current state changes nothing.
            if (newState == currentState)
            {
                return;
            }

            currentState = newState;

            leftIndicatorImage.gameObject.SetActive(newState != InputFieldState.Normal);
            errorImageObject.gameObject.SetActive(newState == InputFieldState.Error);

            if (newState != InputFieldState.Normal)
            {
                // The colour is written only for non-Normal states, so a hidden indicator keeps
                // its last colour.
                leftIndicatorImage.color = newState == InputFieldState.Active ? activeColor : errorColor;
            }
        }
    }
}
