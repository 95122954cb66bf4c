/*
 * Two-way bridge between a text field holding a six-digit hex colour and the colour selector.
 * Typed text is checked against the pattern, an error frame shows for invalid text, and valid text
 * is parsed and sent to the action handler. Colour changes coming back from the data source are
 * written into the field without raising its change event, so they do not feed back into the
 * handler.
 */
using System;
using System.Text.RegularExpressions;
using Zenlanix.Extensions;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Tools.ColorSelector
{
    public class ColorHexTextInputController : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField _inputField;
        [SerializeField]
        private Image _errorFrame;

        private IColorHexTextControllerDataSource _dataSource;
        private IColorHexTextControllerActionHandler _actionHandler;
        /// <summary>
        /// Exactly six hex digits without a leading '#', either case; "FF8000" matches while
        /// "#FF8000" and "FFF" do not.
        /// </summary>
        private Regex _regEx = new Regex("^([A-Fa-f0-9]{6})$");

        [Inject]
        private void Inject(IColorHexTextControllerDataSource dataSource, IColorHexTextControllerActionHandler actionHandler)
        {
            _dataSource = dataSource;
            _actionHandler = actionHandler;
            // Incoming colours overwrite the field; this subscription is released with the
            // component.
            _dataSource.OnFinalColorChangeObservable.Subscribe(OnFinalColorChange)
                .AddTo(this);
        }

        private void Awake()
        {
            this.CheckForSerializeFieldNulls(true);
            _inputField.onValueChanged.AsObservable().Subscribe(OnValueChanged).AddTo(this);
            _errorFrame.gameObject.SetActive(false);
        }

        private void OnValueChanged(string value)
        {
            // Writing the same text back without notification does not trigger this handler again.
            _inputField.SetTextWithoutNotify(value);
            _errorFrame.gameObject.SetActive(!ValidateHexColor(value));
            if (!ValidateHexColor(value))
            {
                return;
            }

            // The pattern omits '#', so it is added here for Unity's HTML colour parser.
            if (!ColorUtility.TryParseHtmlString("#" + value, out var color))
            {
                return;
            }
            
            _actionHandler.SetFromHexColor(color);
        }

        private bool ValidateHexColor(string value)
        {
            return _regEx.Match(value).Success;
        }

        private void OnFinalColorChange(Color color)
        {
            // Produces six uppercase hex digits with alpha dropped, so the text always matches the
            // pattern above.
            var hex = ColorUtility.ToHtmlStringRGB(color);
            _inputField.SetTextWithoutNotify(hex);
        }
    }
}
