/*
 * Links a Toggle on the same object to a shots input field: while the toggle is on, the field is
 * locked and emptied, and while it is off, the field can be edited again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace Zenlanix.Components.TargetPractice
{
    [RequireComponent(typeof(Toggle))]
    public class SetShotsFieldState : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField shotsInput;

        private Toggle attachedToggle;

        private void Awake()
        {
            attachedToggle = GetComponent<Toggle>();
        }

        private void OnEnable()
        {
            // The listener exists only while the component is enabled, so toggle changes made
            // while it is disabled leave the field untouched.
            attachedToggle.onValueChanged.AddListener(ChangeInputState);
        }

        private void OnDisable()
        {
            attachedToggle.onValueChanged.RemoveListener(ChangeInputState);
        }

        public void ChangeInputState(bool inputState)
        {
            shotsInput.interactable = !inputState;
            if(inputState)
            {
                // Clearing happens only when locking, so turning the toggle off re-enables an
                // already empty field.
                shotsInput.text = string.Empty;
            }
        }
    }
}
