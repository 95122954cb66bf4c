/*
 * Drives an on-screen keypad for a loft value with an optional decimal point, keeping the text to
 * three characters without a point and four with one. Init always starts from empty text and wires
 * the digit, backspace and period buttons; Dispose unwires them. Each accepted key sends the new
 * text through OnUpdateStringAction.
 */
using System;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PerformanceFittingComponents
{
    [Serializable]
    public class LoftCalculatorController
    {
        [SerializeField] private Button[] _calculatorButtons;
        [SerializeField] private Button _backspaceButton;
        [SerializeField] private Button _periodButton;

        private string _outputString;

        public Action<string> OnUpdateStringAction;

        private const string Dot = ".";
        private const int LengthWithDot = 4;

        private const float MinValue = 5f;
        private const float MaxValue = 15.5f;

        public void Init()
        {
            _outputString = string.Empty;

            this._backspaceButton.onClick.AddListener(OnClickBackspace);
            _periodButton.onClick.AddListener(OnSetPeriod);

            for (var i = 0; i < _calculatorButtons.Length; i++)
            {
                var value = i.ToString();
                // The local copy gives each lambda its own index, which is also the digit that
                // button types.
                _calculatorButtons[i].onClick.AddListener(() => OnClickDigit(value));
            }
        }

        public void Dispose()
        {
            this._backspaceButton.onClick.RemoveListener(OnClickBackspace);
            _periodButton.onClick.RemoveListener(OnSetPeriod);

            for (var i = 0; i < _calculatorButtons.Length; i++)
            {
                _calculatorButtons[i].onClick.RemoveAllListeners();
            }
        }

        private void OnClickDigit(string digit)
        {
            // The limit follows the text: "105" stops at three characters, while "10.5" may reach
            // four; deleting the point brings back the three-character limit.
            var maxLength = _outputString.Contains(Dot) ? LengthWithDot : LengthWithDot - 1;
            if (_outputString.Length < maxLength)
            {
                _outputString += digit;
                OnUpdateStringAction?.Invoke(_outputString);
            }
        }

        private void OnSetPeriod()
        {
            // A point needs at least one and at most two digits before it, so "9." and "12." are
            // allowed but "." and "105." are not.
            if ((!_outputString.Contains(Dot)) && _outputString.Length > 0 && _outputString.Length < 3)
            {
                _outputString += Dot;
                OnUpdateStringAction?.Invoke(_outputString);
            }
        }

        private void OnClickBackspace()
        {
            if (_outputString.Length > 0)
            {
                _outputString = _outputString.Remove(_outputString.Length - 1);
                OnUpdateStringAction?.Invoke(_outputString);
            }
        }
    }
}
