/*
 * Slides a UI panel up with DOTween while one of its TextMeshPro input fields is selected, and
 * back to its original position when it is deselected. The constructor stores the panel's
 * RectTransform and starting anchored position. For an empty field list it returns early and
 * leaves the fields null, so both subscribe methods then do nothing. SubscribeOnInputFields and
 * UnSubscribeOnInputFields add and remove the same select and deselect handlers, so they are meant
 * to be called as a pair.
 */
using System.Collections.Generic;
using DG.Tweening;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Zenlanix.Mobile
{
    public class KeypadShowListener
    {
        private readonly List<TMP_InputField> _inputFields;
        private readonly Vector2 _panelAnchoredPosition;
        private readonly RectTransform _rectPanel;
        private float _currentKeyboardHeightRatio;

        private const float DefaultRatio = 0.4f;
        private const float HalfKeyboardHeight = 0.5f;
        private const float MoveDuration = 0.3f;

        public KeypadShowListener(GameObject panel, List<TMP_InputField> inputFields)
        {
            if (InputFieldsAreEmpty(inputFields))
            {
                return;
            }

            panel.TryGetComponent(out RectTransform rectPanel);
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { panel, rectPanel });
            _inputFields = inputFields;
            _rectPanel = rectPanel;
            // The starting position is captured once; every move-down returns the panel to this y.
            _panelAnchoredPosition = _rectPanel.anchoredPosition;
        }

        public void SubscribeOnInputFields()
        {
            if (_inputFields == null)
            {
                return;
            }

            foreach (var inputField in _inputFields)
            {
                inputField.onSelect.AddListener(MovePanelUP);
                inputField.onDeselect.AddListener(MovePanelDown);
            }
        }

        public void UnSubscribeOnInputFields()
        {
            if (_inputFields == null)
            {
                return;
            }

            foreach (var inputField in _inputFields)
            {
                inputField.onSelect.RemoveListener(MovePanelUP);
                inputField.onDeselect.RemoveListener(MovePanelDown);
            }
        }

        private void MovePanelUP(string value)
        {

            // The panel rises by half the assumed keyboard height. For example, with DefaultRatio
            // 0.4 on a 1920-pixel-high screen the offset is 1920 × 0.4 × 0.5 = 384, which is added
            // to the original y.
            float newAnchoredPosition = _panelAnchoredPosition.y + Screen.height * GetKeyboardHeightRatio() * HalfKeyboardHeight;
            // A running move-down sequence is killed by its id, so it cannot pull the panel back
            // while it is rising.
            DOTween.Kill("MoveDown");
            DOTween.Sequence()
                .SetId("MoveUp")
                .Append(_rectPanel.DOAnchorPosY(newAnchoredPosition, MoveDuration));

        }

        private void MovePanelDown(string value)
        {
            DOTween.Sequence()
                .SetId("MoveDown")
                .Append(_rectPanel.DOAnchorPosY(_panelAnchoredPosition.y, MoveDuration));
        }    
        

        /// <summary>
        /// Returns the fixed DefaultRatio, treating the keyboard as that fraction of the screen
        /// height.
        /// </summary>
        private float GetKeyboardHeightRatio()
        {
            bool isEditor = Application.isEditor;

            return DefaultRatio;
        }

        /// <summary>
        /// Returns true with a warning for an empty list; otherwise it passes the fields to
        /// HandleNullChecks and returns false.
        /// </summary>
        private bool InputFieldsAreEmpty(List<TMP_InputField> inputFields)
        {
            if (inputFields.Count == 0)
            {
                Tools.Logger.LogWarning("InputFields are empty");
                return true;
            }

            var inputFieldArray = inputFields.ToArray();
            ExtensionMethods.HandleNullChecks(inputFieldArray);
            return false;
        }
    }
}
