/*
 * Runs a modal popup for choosing where a report is emailed: either an address picked from a
 * dropdown or one typed into a custom field. Show pulls fresh entries from the data source and
 * rebuilds the dropdown. The two toggles switch which input is visible. Send checks the typed
 * address before handing it to the action handler and asking it to email the report. Button clicks
 * are handled here and also exposed as observables, so an outside coordinator can react to the
 * same presses; Hide resets the error state and typed text, and Start calls it so the popup begins
 * closed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Reports.Components.EmailPopup
{
    /// <summary>
    /// Dropdown entry that shows a name as its label but keeps the whole email record, so the
    /// address can be read back from the selected option when sending.
    /// </summary>
    public class EmailDropdownOptions:TMP_Dropdown.OptionData
    {
        public EmailDictionaryData Data;
    }
    
    public class EmailPopupController:PrefabControllerBase
    {
        [Header("Canvas")]
        [SerializeField]
        CanvasGroup _backgroundBlocker;
        [SerializeField]
        CanvasGroup _openCanvasGroup;
        [Header("Popup Buttons")]
        [SerializeField]
        Button _sendEmailButton;
        [SerializeField]
        Button _cancelButton;
        
        [SerializeField]
        Button _closeButton;
        [SerializeField]
        Button _supportButton;
        [Header("Toggles")]
        [SerializeField]
        ToggleGroup _toggleGroupUserOrCustomEmail;
        [SerializeField]
        Toggle _toggleEmailUser;
        [SerializeField]
        Toggle _toggleCustomEmail;
        [Header("Email Fields")]
        [SerializeField]
        TMP_Dropdown _dropDownEmail;
        [SerializeField]
        TMP_InputField _inputFieldCustomEmail;
        [SerializeField]
        Image _invalidErrorBox;
        [SerializeField]
        GameObject _invalidErrorFormatText;
        [Header("Parents")]
        [SerializeField]
        GameObject _dropdownEmailParent;
        [SerializeField]
        GameObject _inputFieldCustomEmailParent;
        
        RectTransform _rectTransform;

        /// <summary>
        /// Latest entries from the data source, replaced on every Show; the dropdown options are
        /// built from its values.
        /// </summary>
        Dictionary<int, EmailDictionaryData> _emailDictionary = new Dictionary<int, EmailDictionaryData>();
        EmailPopupCoordinator _emailPopupCoordinator;
        
        IEmailPopupControllerActionHandler _actionHandler;
        /// <summary>
        /// Set both by the injection callback and by Setup; whichever assignment runs last is the
        /// one Show queries.
        /// </summary>
        IEmailPopupControllerDataSource _dataSource;
        
        const string SUPPORT_TEAM_LINK = "https://support.example/support";
        const char Splitter = '@';
        const string DotSplitter = ".";

        /// <summary>
        /// Each property wraps the same button click stream that Awake subscribes to, so outside
        /// subscribers receive the same presses this class handles.
        /// </summary>
        public System.IObservable<Unit> OnSendEmailObservable => _sendEmailButton.OnClickAsObservable(); 
        public System.IObservable<Unit> OnCancelObservable => _cancelButton.OnClickAsObservable(); 
        public System.IObservable<Unit> OnCloseObservable => _closeButton.OnClickAsObservable(); 
        public System.IObservable<Unit> OnSupportObservable => _supportButton.OnClickAsObservable(); 

        void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        void Awake()
        {
            this.CheckForSerializeFieldNulls();
            
            _supportButton.OnClickAsObservable().Subscribe(_ => OnSupportSelected()).AddTo(this);
            _sendEmailButton.OnClickAsObservable().Subscribe(_ => OnSendEmailSelected()).AddTo(this);
            _cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelSelected()).AddTo(this);
            _closeButton.OnClickAsObservable().Subscribe(_ => OnCloseSelected()).AddTo(this);
            // Registering both toggles in one group means turning one on turns the other off, so
            // at most one input mode is active.
            _toggleGroupUserOrCustomEmail.RegisterToggle(_toggleEmailUser);
            _toggleGroupUserOrCustomEmail.RegisterToggle(_toggleCustomEmail);
            
            Toggle activeToggle = _toggleGroupUserOrCustomEmail.ActiveToggles().FirstOrDefault();
           
        }

        void Start()
        {
            List<Toggle> toggles = new List<Toggle>();
            toggles.Add(_toggleEmailUser);
            toggles.Add(_toggleCustomEmail);
            foreach (var toggle in toggles)
            {
                // A change on either toggle re-evaluates both parents, since switching one also
                // flips the other through the group.
                toggle.OnValueChangedAsObservable().Subscribe(_ => OnToggleValueChanged()).AddTo(this);
            }
            // Error visuals are cleared and the popup hidden, so nothing shows until Show is
            // called.
            InvalidEmailFormatVisuals(false);
            Hide();
        }

        [Inject]
        void Inject(InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.Inject<IEmailPopupControllerActionHandler>(Injection);
            injectionCoordinator.Inject<IEmailPopupControllerDataSource>(InjectionDataSource);
        }

        void Injection(IEmailPopupControllerActionHandler reportController)
        {
            _actionHandler = reportController;
        }

        void InjectionDataSource(IEmailPopupControllerDataSource emailPopupControllerDataSource)
        {
            _dataSource = emailPopupControllerDataSource;
        }

        /// <summary>
        /// The group's object and its fade are switched together, with a half-second fade in either
        /// direction.
        /// </summary>
        void CanvasGroupVisibility(CanvasGroup canvas, bool value)
        {
            if (value)
            {
                canvas.gameObject.SetActive(true);
                canvas.FadeInAndEnable(.5f);
            }
            else
            {
                canvas.gameObject.SetActive(false);
                canvas.FadeOutAndDisable(.5f);
            }
        }

        void OnSendEmailSelected()
        {
            // Dropdown mode: the selected option was built in Show as an EmailDropdownOptions, so
            // the cast recovers its record, and the stored email is used without any format check.
            if (_toggleEmailUser.isOn)
            {
                string email = ((EmailDropdownOptions)_dropDownEmail.options[_dropDownEmail.value]).Data.Email;
                _actionHandler.SetEmailToReport(email);
            }
            else
            {
                // Custom mode: the typed text must pass IsValidEmail. On failure the error visuals
                // appear and the method returns early, so no report is emailed and the popup stays
                // open for correction.
                bool isValid = IsValidEmail(_inputFieldCustomEmail.text);

                if (isValid)
                {
                    InvalidEmailFormatVisuals(false);
                    _actionHandler.SetEmailToReport(_inputFieldCustomEmail.text);
                }
                else
                {
                    InvalidEmailFormatVisuals(true);
                    return;
                }
            }
            
            // Reached only once a recipient has been set, so the handler emails the report and the
            // popup closes.
            _actionHandler.EmailReport();
            Hide();
        }

        bool IsValidEmail(string email) 
        {
            try 
            {
                // MailAddress must parse the text, and its normalized Address must equal the input
                // exactly. A display name with the address in angle brackets therefore parses but
                // is rejected, and parse errors land in the catch and give false.
                bool isEmailCorrectAsObject = new MailAddress(email).Address == email;
                if (isEmailCorrectAsObject)
                {
                    string[] data = email.Split(Splitter);

                    bool containsDot = data[1].Contains(DotSplitter);
                    
                    if (containsDot)
                    {
                        string[] dataSplit = data[1].Split(DotSplitter.ToCharArray()[0]);
                        if (dataSplit[1].Length > 0)
                        {
                            return true;
                        }
                    }
                    
                    return false;
                }
                else
                {
                    return false;
                }
            } 
            catch 
            {
                return false;
            }
        }

        void OnToggleValueChanged()
        {
            // Shows only the input that belongs to the active toggle.
            _dropdownEmailParent.gameObject.SetActive(_toggleEmailUser.isOn);
            _inputFieldCustomEmailParent.gameObject.SetActive(_toggleCustomEmail.isOn);
        }

        void InvalidEmailFormatVisuals(bool value)
        {
            _invalidErrorBox.enabled = value;
            _invalidErrorFormatText.SetActive(value);
        }

        void OnSupportSelected()
        {
            Application.OpenURL(SUPPORT_TEAM_LINK);
        }
        
        void OnCancelSelected()
        {
            Hide();
        }
        
        void OnCloseSelected()
        {
            Hide();
        }

        /// <summary>
        /// Called by the coordinator in its constructor with the data aggregator.
        /// </summary>
        public void Setup(IEmailPopupControllerDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        public void Show()
        {
            CanvasGroupVisibility(_openCanvasGroup, true);
            CanvasGroupVisibility(_backgroundBlocker, true);
            _emailDictionary = _dataSource.UpdateEmails();
            // Each option's label is the entry's Name, while the full record rides along in Data
            // for OnSendEmailSelected; options follow the order of the dictionary's values.
            List<TMP_Dropdown.OptionData> options = _emailDictionary.Values.ToList().Select(data => new EmailDropdownOptions{text=data.Name,Data=data}).ToList<TMP_Dropdown.OptionData>();
            // Clearing first stops options from earlier openings piling up.
            _dropDownEmail.ClearOptions();
            _dropDownEmail.AddOptions(options);
        }

        public void Hide()
        {
            CanvasGroupVisibility(_openCanvasGroup, false);
            CanvasGroupVisibility(_backgroundBlocker, false);
            InvalidEmailFormatVisuals(false);
            // Clearing the custom text means the next opening starts with an empty field.
            _inputFieldCustomEmail.text = "";
        }
    }
}
