/*
 * Opens a numeric keypad for the TMP input field on the same GameObject. When the field is
 * selected, it broadcasts an OnShowNumPadEvent carrying the field, the pad type, an offset and the
 * UI space.
 */
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.PageComponents;
using TMPro;
using UnityEngine;

namespace Zenlanix.UI.Numpads
{
    public class NumPadOpener : MonoBehaviour
    {
        [SerializeField] private NumPadType _numPadType;
        [SerializeField] private Vector3 offset;
        [SerializeField] private UiSpace _uiSpace;
        private TMP_InputField _tmpInputField;
        private void Awake()
        {
            // A TMP_InputField must be on this GameObject; otherwise GetComponent returns null and
            // AddListener throws.
            _tmpInputField = GetComponent<TMP_InputField>();
            _tmpInputField.onSelect.AddListener(Show);
        }

        private void Show(string arg)
        {
            var msg = new NumPadData();
            msg.InputField = _tmpInputField;
            msg.NumPadType = _numPadType;
            msg.Offset = offset;
            msg.UiSpace = _uiSpace;
            EventManager.Instance.GetEvent<OnShowNumPadEvent>().objectEvent.Invoke(msg);
        }
    }
}
