/*
 * A licence-key entry panel built from several TMP input fields, each holding one four-character
 * group. It tracks which field has focus and moves focus forward once a field is filled. Arrow
 * keys and backspace step between fields, needing two presses at a field's edge, and a pasted key
 * is spread across the fields from the focused one onward. Next joins the fields, marks any short
 * field as an error, and asks the licensing controller to activate the key, showing either success
 * or an error title. Back picks the previous panel from the licensing page's scenario.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.UI
{
    public class LicenseKeyEntryPanel : MonoBehaviour, IPageComponent
    {
        /// <summary>
        /// Components Tied to this control
        /// </summary>
        [SerializeField]
        protected Button _nextButton;
        [SerializeField]
        protected Button _backButton;
        [SerializeField]
        protected GameObject _standardTitle;
        [SerializeField]
        protected GameObject _errorTitle;
        [SerializeField]
        protected LicensingPageComponent _licensingPageComponent;
        [SerializeField]
        protected TextSwapComponent _errorTextSwap;
        [SerializeField]
        protected TextSwapComponent _errorTitleTextSwap;

        /// <summary>
        /// Injected in Constructor, and used only to activate the entered key.
        /// </summary>
        protected LicensingController brm;

        [SerializeField]
        protected TMP_InputField[] _inputFields;
        [SerializeField]
        protected TMP_Text _errorText;
        [SerializeField]
        protected TMP_Text _errorTitleText;

        /// <summary>
        /// Set once the caret has sat at the field's start or end for one arrow press, so the next
        /// press in that direction moves focus. Both flags start set when an empty field is
        /// selected, so a single press moves.
        /// </summary>
        bool _candidateMoveToPrev;
        bool _candidateMoveToNext;

        const float SelectDelay = 0.2f;

        /// <summary>
        /// Index in _inputFields of the field that has focus; it starts at 0.
        /// </summary>
        int _currentFocus;
        /// <summary>
        /// Caret position of the focused field, refreshed on focus changes and arrow presses.
        /// </summary>
        int _selectedCaretValue;

        /// <summary>
        /// Minimum text length for a field to count as complete in GetLicenseString.
        /// </summary>
        const int LicenseFieldLength = 4;
        /// <summary>
        /// Size of each chunk when pasted text is split across fields.
        /// </summary>
        const int MaxLengthKey = 4;
        protected const string ErrorMessageTitle = "Invalid Key";
        protected const string ErrorMessageMessage = "An invalid license key was entered";

        [Inject]
        private void Constructor(LicensingController licensingController)
        {
            brm = licensingController;
        }

        protected void Awake()
        {
            // Only the array itself is checked here; its entries and the other references are
            // checked in HandleNullChecks.
            if (_inputFields == null)
                throw new NullReferenceException("Found a null Unity object.");

            HandleNullChecks();
            SetButtonHandlers();
        }

        void OnEnable()
        {
            StartDelayedSelect();
            SetErrorState(false);

            // Subscribed here and removed in OnDisable, so the error handler is live only while
            // the panel is shown.
            EventManager.Instance.GetEvent<OnLicenseKeyInvalid>().doubleStringsEvent += LicenseKeyInvalidHandler;

            ClearInputs();

            // Add listeners for input field selection
            foreach (TMP_InputField inputField in _inputFields)
            {
                // Each iteration captures its own field, so every listener reports the field it
                // belongs to. Listeners are added on each enable and cleared with
                // RemoveAllListeners in OnDisable, which stops them from piling up.
                inputField.onSelect.AddListener((string str) => { OnSelected(inputField); });
            }
        }

        void OnDisable()
        {
            EventManager.Instance.GetEvent<OnLicenseKeyInvalid>().doubleStringsEvent -= LicenseKeyInvalidHandler;

            // Clear listeners for input field selection
            foreach (TMP_InputField inputField in _inputFields)
            {
                inputField.onSelect.RemoveAllListeners();
            }
        }

        void OnDestroy()
        {
            _nextButton.onClick.RemoveAllListeners();
            _backButton.onClick.RemoveAllListeners();
        }

        private void LateUpdate()
        {
            // Arrow and backspace handling runs every frame before the paste check.
            SetArrowsMovement();

            //pasting
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                if (Input.GetKeyDown(KeyCode.V))
                {
                    // E.g. a clipboard holding "ABCD-EFGH-IJKL" becomes "ABCDEFGHIJKL" and splits
                    // into three groups; with four fields and focus on field 1 they fill fields 1
                    // to 3, while focus on field 2 would drop the third group.
                    string str = ClearBufferString(GUIUtility.systemCopyBuffer);
                    List<string> systemBuffer = SplitInParts(str);
                    for (int i = 0; i < systemBuffer.Count; i++)
                    {
                        if (_currentFocus + i < _inputFields.Length)
                        {
                            // Assigning text overwrites what the field held.
                            _inputFields[_currentFocus + i].text = systemBuffer[i];
                        }
                    }
                }
        }

        protected virtual void HandleNullChecks()
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[]
            {
                _nextButton,
                _backButton,
                _standardTitle,
                _errorTitle,
                _licensingPageComponent,
                _errorTextSwap,
                _errorTitleTextSwap,
                _errorText,
                _errorTitleText
            });

            _inputFields.HandleNullChecksArray();
        }

        protected virtual void SetButtonHandlers()
        {
            _nextButton.onClick.AddListener(HandleOnClickNext);
            _backButton.onClick.AddListener(HandleOnClickBack);
        }

        /// <summary>
        /// Finds the index of the selected field and makes it the focus, records its caret, and
        /// sets both edge flags only when the field is empty. A field that is not in the array
        /// leaves focus unchanged.
        /// </summary>
        void OnSelected(TMP_InputField selected)
        {
            _inputFields[_currentFocus].onValueChanged.RemoveListener(CharacterTyped);

            for (int i = 0; i < _inputFields.Length; ++i)
            {
                if (_inputFields[i] == selected)
                {
                    _inputFields[_currentFocus].onValueChanged.AddListener(CharacterTyped);
                    _currentFocus = i;

                    _selectedCaretValue = _inputFields[_currentFocus].caretPosition;

                    _candidateMoveToNext = _candidateMoveToPrev = _inputFields[i].text.Length == 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the focus index without selecting the field, so the index must lie inside the
        /// array.
        /// </summary>
        public void SetCurrentFocus(int focus)
        {
            _currentFocus = focus;
            _selectedCaretValue = _inputFields[_currentFocus].caretPosition;
        }

        void CharacterTyped(string value)
        {   //pasting 
            // A change caused by Ctrl+V is ignored here, so pasting does not auto-advance focus;
            // LateUpdate fills the fields instead.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                if (Input.GetKeyDown(KeyCode.V))
                    return;

            SetErrorState(false);

            if (CanMoveNext(value))
            {
                MoveToNext(); 
            }
        }

        public void StartDelayedSelect()
        {
            StartCoroutine(DelaySelect());
        }

        void ClearInputs()
        {
            for (int i = 0; i < _inputFields.Length; ++i)
            {
                _inputFields[i].text = string.Empty;
            }
        }

        void LicenseKeyInvalidHandler(string titleString, string errorString)
        {
            SetErrorState(true, titleString, errorString);
        }

        IEnumerator DelaySelect()
        {
            // Waits 0.2 seconds before selecting the first field, then resets every other field to
            // Normal; field 0 is left as it is.
            yield return new WaitForSeconds(SelectDelay);

            _inputFields[0].Select();
            _selectedCaretValue = _inputFields[_currentFocus].caretPosition;

            for (int i = 1; i < _inputFields.Length; ++i)
            {
                _inputFields[i].GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Normal);
            }
        }

        bool CanMoveNext(string value)
        {
            //Checks the conditions for the input to be moved to the next one.
            bool isCorrectLength = value.Length == 4;
            // The caret must be at the end of the focused field's text.
            bool isCaretOnLastPosition = _inputFields[_currentFocus].caretPosition == _inputFields[_currentFocus].text.Length;
            // With no next field this is false, so the last field never advances.
            bool isNextLineEmpty = (_currentFocus + 1 < _inputFields.Length) ? _inputFields[_currentFocus + 1].text.Length == 0 : false;

            // E.g. typing the fourth character into field 0 while field 1 is empty moves focus,
            // but editing a full field with the caret in the middle does not.
            return isCorrectLength && isCaretOnLastPosition && isNextLineEmpty;
        }

        void MoveToNext()
        {
            if (_currentFocus < _inputFields.Length - 1)
            {
                ++_currentFocus;
                _inputFields[_currentFocus].Select();
                _selectedCaretValue = _inputFields[_currentFocus].caretPosition;
            }
        }

        protected void SetErrorState(bool error, string errorTitleString = "", string errorString = "")
        {
            _standardTitle.SetActive(!error);
            _errorTitle.SetActive(error);

            // Empty strings keep the previous text, so SetErrorState(false) only toggles the
            // titles.
            if (errorTitleString != string.Empty)
            {
                _errorTitleText.text = errorTitleString;
            }
            if (errorString != string.Empty)
            {
                _errorText.text = errorString;
            }

            // Update language code
            _errorTextSwap.RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
            _errorTitleTextSwap.RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
        }

        string ClearBufferString(string buffer)
        {
            // Only hyphens and spaces are stripped, so any other separator stays in the text and
            // shifts the groups.
            buffer = buffer.Replace("-", string.Empty);
            buffer = buffer.Replace(" ", string.Empty);
            return buffer;
        }

        List<string> SplitInParts(string s)
        {
            List<string> list = new List<string>();
            if (s == null)
            {
                throw new System.ArgumentNullException("s");
            }

            for (int i = 0; i < s.Length; i += MaxLengthKey)
            {
                // The last chunk may be shorter; e.g. 10 characters give chunks of 4, 4 and 2.
                list.Add(s.Substring(i, Math.Min(MaxLengthKey, s.Length - i)));
            }

            return list;
        }

        /// <summary>
        /// An async void method, so HandleOnClickNext starts it and returns at once.
        /// </summary>
        public virtual async void EnteredLicenseKeyAsync()
        {
            string key = GetLicenseString();

            // An empty key means at least one field was too short, and those fields are already
            // marked as errors, so no request is sent.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            _licensingPageComponent.LoadingObjectSetActive(true);

            // The software type is always FSXPro.
            LicensingController.ActivateLicenseSoftwareType softwareLicenseType = LicensingController.ActivateLicenseSoftwareType.FSXPro;


            bool i = await brm.ActivateLicenseAsync(softwareLicenseType, key);            

            if (!i)
            {               
                // A false result shows the fixed "Invalid Key" title and message; the loading
                // indicator is hidden afterwards in both branches.
                SetErrorState(true, LicenseKeyEntryPanel.ErrorMessageTitle, LicenseKeyEntryPanel.ErrorMessageMessage);
            }
            else
            {
                _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.Success);
            }

            _licensingPageComponent.LoadingObjectSetActive(false);
        }

        /// <summary>
        /// Every field is reset to Normal and then marked Error if it is shorter than four
        /// characters, so all short fields are flagged in one pass. E.g. "ABCD", "EF", "GHIJ" flags
        /// only field 1 and returns empty; text longer than four characters is accepted as it is.
        /// </summary>
        protected string GetLicenseString()
        {
            bool error = false;
            string key = string.Empty;

            // Gets license string based in how many input fields are currently active in scene, as fields may be greater than 1 or up to 4 
            for (int i = 0; i < _inputFields.Length; ++i)
            {
                (_inputFields[i].GetComponent<InputFieldWithStates>() as InputFieldWithStates).SetState(InputFieldWithStates.InputFieldState.Normal);

                if (_inputFields[i].text.Length < LicenseFieldLength)
                {
                    (_inputFields[i].GetComponent<InputFieldWithStates>() as InputFieldWithStates).SetState(InputFieldWithStates.InputFieldState.Error);
                    error = true;
                }

                key += _inputFields[i].text;
            }

            if (error)
            {
                return string.Empty;
            }

            return key;
        }

        /// <summary>
        /// Backspace counts as a left move, so deleting past the start of a field can step into the
        /// previous field.
        /// </summary>
        void SetArrowsMovement()
        {
            // Arrows movement with backspace

            if (Input.GetKeyDown(KeyCode.Backspace))
                MoveLeft();

            if (Input.GetKeyDown(KeyCode.LeftArrow))
                MoveLeft();

            if (Input.GetKeyDown(KeyCode.RightArrow))
                MoveRight();
        }

        /// <summary>
        /// With the caret at 0, the first press only sets the flag and the second moves to the
        /// previous field, while a caret anywhere else clears the flag. E.g. caret at 2: the press
        /// clears the flag and stays; caret at 0: one press sets it, the next moves.
        /// </summary>
        void MoveLeft()
        {
            _selectedCaretValue = _inputFields[_currentFocus].caretPosition;

            // First left arrow stays on the same input field. Second will return to the previous one and select at the end.
            if (_selectedCaretValue == 0)
            {
                if (!_candidateMoveToPrev)
                {
                    _candidateMoveToPrev = true;
                    return;
                }
            }
            else
            {
                _candidateMoveToPrev = false;
            }

            if (_currentFocus > 0 && _candidateMoveToPrev)
            {
                _candidateMoveToPrev = false;
                --_currentFocus;
                // Selecting the field also fires its onSelect, so OnSelected runs and sets the
                // focus index again.
                _inputFields[_currentFocus].Select();
            }
        }

        void MoveRight()
        {
            // Mirrors MoveLeft, using the end of the text as the edge and moving to the next
            // field.
            _selectedCaretValue = _inputFields[_currentFocus].caretPosition;

            // First right arrow stays on the same input field. Second will return to the next one and select at the start.
            if (_selectedCaretValue == _inputFields[_currentFocus].text.Length)
            {
                if (!_candidateMoveToNext)
                {
                    _candidateMoveToNext = true;
                    return;
                }
            }
            else
            {
                _candidateMoveToNext = false;
            }

            if (_currentFocus < _inputFields.Length - 1 && _candidateMoveToNext)
            {
                _candidateMoveToNext = false;
                ++_currentFocus;
                _inputFields[_currentFocus].Select();
            }
        }

        void HandleOnClickNext()
        {
            EnteredLicenseKeyAsync();
        }

        /// <summary>
        /// NoLicenses returns to the no-licences panel, NoLicensesAvailable returns to the
        /// activated-licences panel, and any other scenario logs out.
        /// </summary>
        protected virtual void HandleOnClickBack()
        {
            switch (_licensingPageComponent.CurrentScenario)
            {
                case LicensingPageComponent.Scenario.NoLicenses:
                    _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.NoLicenses);
                    break;

                case LicensingPageComponent.Scenario.NoLicensesAvailable:
                    _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.ActivatedLicenses);
                    break;

                default:
                    _licensingPageComponent.HandleLogout();
                    break;
            }
        }

        /// <summary>
        /// Hands this GameObject to the page system as the page for IPageComponent.
        /// </summary>
        public GameObject GetPage()
        {
            return this.gameObject;
        }
    }
}
