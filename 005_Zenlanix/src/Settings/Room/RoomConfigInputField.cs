/*
 * Handles a two-part numeric entry, a whole field and a decimal field, for one room setting,
 * opening an on-screen num pad when either field is selected and defaulting empty fields when it
 * closes. OnEnable sets the title from the input type, normalises the whole field and restarts a
 * polling coroutine that caps displayed values and matches font sizes. Start wires the selection,
 * value-change and num-pad-hide listeners; OnDestroy removes the hide listener. Index 0 of
 * activeBackgrounds marks the whole field as active and index 1 the decimal field, and
 * CheckWholeValue uses that flag to move focus across.
 */
using System.Collections;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.PageComponents;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Settings.Room
{
    public class RoomConfigInputField : MonoBehaviour
    {
        public TMP_InputField InputWhole => inputFieldWhole;
        public TMP_InputField InputDecimal => inputFieldDecimal;

        public InputType Type => inputType;

        [SerializeField] private TMP_Text title;
        [SerializeField] private TMP_InputField inputFieldWhole;
        [SerializeField] private TMP_InputField inputFieldDecimal;
        [SerializeField] private GameObject[] activeBackgrounds;
        [SerializeField] private InputType inputType;
        [SerializeField] private Vector3 _offset;
        [SerializeField] private TMP_Text wholeValueText;
        [SerializeField] private TMP_Text decimalValueText;
        public TMP_Text WholeText;
        public TMP_Text DecimalText;
        /// <summary>
        /// Upper bound applied to parsed values in the coroutine and in CheckWholeValue.
        /// </summary>
        private int _maxValue = 999;
        
        private Coroutine _fontSizeCheckRoutine;
        
        private void OnEnable()
        {
            title.text = inputType.ToString();
            CheckWholeValue();
            // Stops any earlier loop first so that enabling again never leaves two polling
            // coroutines running.
            if(_fontSizeCheckRoutine != null)
            {
                StopCoroutine(_fontSizeCheckRoutine);
            }
            _fontSizeCheckRoutine = StartCoroutine(CheckFieldState());
        }

        /// <summary>
        /// Polls every 0.1 seconds until either display text is missing; text that does not parse
        /// as an integer is left untouched, and on each pass the decimal text's font size is copied
        /// from the whole text.
        /// </summary>
        private IEnumerator CheckFieldState()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.1f);

                if (decimalValueText == null || wholeValueText == null)
                {
                    yield break;
                }

                if (int.TryParse(decimalValueText.text, out int decimalValue))
                {
                    if (decimalValue > _maxValue)
                    {
                        decimalValueText.text = _maxValue.ToString();
                    }
                }
                if (int.TryParse(wholeValueText.text, out int wholeValue))
                {
                    if (wholeValue > _maxValue)
                    {
                        wholeValueText.text = 99.ToString();
                    }
                }
                decimalValueText.fontSize = wholeValueText.fontSize;
            }
        }
        
        private void Start()
        {
            EventManager.Instance.GetEvent<OnHideNumPadEvent>().simpleEvent += OnHideNumPad;
            // CheckWholeValue compares against this limit to decide when the whole field is full
            // and focus should jump to the decimal field.
            inputFieldWhole.characterLimit = 3;
            inputFieldWhole.onSelect.AddListener(x =>
            {
                SetActiveBackground(0);
                // Both fields request the Integer pad type, since the decimal field holds only the
                // digits after the separator.
                EventManager.Instance.GetEvent<OnShowNumPadEvent>().InvokeObject(new NumPadData
                {
                    NumPadType = NumPadType.Integer,
                    InputField = inputFieldWhole,
                    Offset = _offset
                });
            });
            inputFieldDecimal.onSelect.AddListener(x =>
            {
                SetActiveBackground(1);
                EventManager.Instance.GetEvent<OnShowNumPadEvent>().InvokeObject(new NumPadData
                {
                    NumPadType = NumPadType.Integer,
                    InputField = inputFieldDecimal,
                    Offset = _offset
                });
            });
            inputFieldWhole.onValueChanged.AddListener(x =>
            {
                CheckWholeValue();
            });
            inputFieldDecimal.onValueChanged.AddListener(x =>
            {
                inputFieldDecimal.text = x.Replace(",", "").Replace(".", "");
            });
            inputFieldDecimal.onValueChanged.AddListener(x =>
            {
                DecimalText.gameObject.SetActive(!string.IsNullOrEmpty(x));
            });
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnHideNumPadEvent>().simpleEvent -= OnHideNumPad;
        }

        /// <summary>
        /// Runs on enable and on every change to the whole field. When the field reaches its
        /// character limit while the whole background is active, focus moves to the decimal field.
        /// A comma splits the text: for example 1,256 leaves 1 in the whole field and 25 in the
        /// decimal field.
        /// </summary>
        private void CheckWholeValue()
        {
            if (inputFieldWhole.text.Length >= inputFieldWhole.characterLimit)
            {
                if (activeBackgrounds[0].activeSelf)
                {
                    inputFieldDecimal.Select();
                }
            }

            if (inputFieldWhole.text.Contains(","))
            {
                var texts = inputFieldWhole.text;
                inputFieldWhole.text = texts.Split(',')[0];
                try
                {
                    // Decimals longer than two characters are cut to two; a value with no second
                    // part lands in the catch, which clears the decimal field.
                    var decimals = texts.Split(',')[1];
                    if (decimals.Length > 2)
                        inputFieldDecimal.text = decimals.Substring(0, 2);
                    else if (decimals.Length > 0)
                        inputFieldDecimal.text = decimals;
                }
                catch
                {
                    inputFieldDecimal.text = string.Empty;
                    inputFieldDecimal.Select();
                }
                // Capping runs after the split, so only the part before the comma is compared with
                // _maxValue.
                if (int.TryParse(inputFieldWhole.text, out int wholeValue))
                {
                    if (wholeValue > _maxValue)
                    {
                        inputFieldWhole.text = _maxValue.ToString();
                    }
                }
                if (activeBackgrounds[0].activeSelf && !inputFieldDecimal.isFocused)
                    inputFieldDecimal.Select();
            }

            // A period is removed without any split, so 1.5 in the whole field becomes 15 instead
            // of moving 5 to the decimal field.
            inputFieldWhole.text = inputFieldWhole.text.Replace(",", "").Replace(".", "");
        }

        /// <summary>
        /// Leaves exactly one background active; the two select listeners pass only 0 or 1.
        /// </summary>
        private void SetActiveBackground(int index)
        {
            foreach (var t in activeBackgrounds)
            {
                t.SetActive(false);
            }

            activeBackgrounds[index].SetActive(true);
        }

        /// <summary>
        /// When the num pad closes, clears the active-field marker and fills any empty field with
        /// 0.
        /// </summary>
        private void OnHideNumPad()
        {
            DisableBackgrounds();
            CheckFields();
        }

        private void DisableBackgrounds()
        {
            foreach (var t in activeBackgrounds)
            {
                t.SetActive(false);
            }
        }

        private void CheckFields()
        {
            inputFieldWhole.text = string.IsNullOrEmpty(inputFieldWhole.text) ? "0" : inputFieldWhole.text;
            inputFieldDecimal.text = string.IsNullOrEmpty(inputFieldDecimal.text) ? "0" : inputFieldDecimal.text;
            var es = EventSystem.current;
            // If the event system is still mid-selection, deselecting is skipped, but the field
            // texts have already been defaulted above.
            if (es.alreadySelecting)
                return;
            es.SetSelectedGameObject(null);
        }
    }
}
