/*
 * Drives an on-screen keypad that builds a handicap value of at most two digits as text. Init
 * checks the serialized buttons and the given input, seeds the text from baseValue and wires the
 * digit, backspace and plus buttons; Dispose unwires them. Each accepted digit or backspace sends
 * the new text through OnUpdateStringAction, while the plus button leaves the text alone and calls
 * SwitchPlusSymbol on the handicap input. Init has to run before any click, because the handlers
 * read _outputString.
 */
using System;
using Zenlanix.Extensions;
using Zenlanix.PerformanceFitting;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PerformanceFittingComponents
{
    [Serializable]
    public class HandicapCalculatorController
    {
        [SerializeField] private Button[] _calculatorButtons;
        [SerializeField] private Button _backspaceButton;
        [SerializeField] private Button _plusButton;

        private string _outputString;
        private const int ValueLength = 2;

        public Action<string> OnUpdateStringAction;
        private PerformanceFitHandicapInput _performanceFitHandicapInput;
        
        public void Init(PerformanceFitHandicapInput performanceFitHandicapInput, string baseValue)
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _backspaceButton, _plusButton, performanceFitHandicapInput });
            this._calculatorButtons.HandleNullChecks();

            _performanceFitHandicapInput = performanceFitHandicapInput;
            // Null becomes empty so the Length checks in the handlers never meet null; a longer
            // baseValue such as "123" is kept but blocks digits until it is backspaced below two
            // characters.
            _outputString = string.IsNullOrEmpty(baseValue) ? string.Empty : baseValue;

            this._backspaceButton.onClick.AddListener(OnClickBackspace);
            _plusButton.onClick.AddListener(OnSetPlus);

            for (var i = 0; i < _calculatorButtons.Length; i++)
            {
                // Copying i into a local gives each lambda its own value; a button's array index
                // is the digit it types, so button 0 types "0".
                var value = i.ToString();
                _calculatorButtons[i].onClick.AddListener(() => OnClickDigit(value));
            }
        }

        public void Dispose()
        {
            this._backspaceButton.onClick.RemoveListener(OnClickBackspace);
            _plusButton.onClick.RemoveListener(OnSetPlus);

            for (var i = 0; i < _calculatorButtons.Length; i++)
            {
                // Clears every runtime listener on the digit buttons, since the lambdas added in
                // Init are not stored and cannot be removed one by one.
                _calculatorButtons[i].onClick.RemoveAllListeners();
            }
        }

        private void OnClickDigit(string digit)
        {
            // Example: "1" plus "7" gives "17"; a third digit is dropped and no update is sent.
            if (_outputString.Length < ValueLength)
            {
                _outputString += digit;
                OnUpdateStringAction?.Invoke(_outputString);
            }
        }

        private void OnSetPlus()
        {
            _performanceFitHandicapInput.SwitchPlusSymbol();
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
