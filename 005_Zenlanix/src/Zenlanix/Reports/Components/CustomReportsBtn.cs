/*
 * Holds the inspector-set text, icon, report type and shot parameters for one report button, and
 * exposes them read-only to whatever builds the report. Selecting turns the label and icon white.
 * Deselecting picks black or white from the color mode reported by the ServiceLocator's color
 * controller. A separate report image is switched on by a click and off by DisableReportImage,
 * apart from the selection colors.
 */
using System.Collections.Generic;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Extensions;

namespace Zenlanix.Reports.Components
{
    public class CustomReportsBtn : MonoBehaviour
    {
        [SerializeField] private string _headerText;

        [SerializeField] private string _line1Text;

        [SerializeField] private string _line2Text;

        [SerializeField] private string _line3Text;

        /// <summary>
        /// Multi-line fields shown eight lines tall in the inspector, read back through TopText,
        /// BotText and BotText2.
        /// </summary>
        [SerializeField, TextArea(8, 8)] private string topText;

        [SerializeField, TextArea(8, 8)] private string bottomText;

        [SerializeField, TextArea(8, 8)] private string bottomText2;

        [SerializeField] private List<ShotParameter> _shotParameters;

        [SerializeField] private ReportType _reportType;

        [SerializeField] private Button _reportButton;


        [SerializeField] private Image _reportImage;

        [SerializeField] private LockableUiComponent _reportLock;
        
        [SerializeField] private Image _icon;

        [SerializeField] private TMP_Text _text;

        public string TopText => topText;

        public string HeaderText => _headerText;

        public string Line1Text => _line1Text;

        public string Line2Text => _line2Text;

        public string Line3Text => _line3Text;
        
        /// <summary>
        /// Reads the sprite from the icon Image at call time, so it reflects whatever sprite that
        /// Image currently holds.
        /// </summary>
        public Sprite GetSprite => _icon.sprite;

        public string BotText => bottomText;

        public string BotText2 => bottomText2;

        public ReportType ReportType => _reportType;

        public Button ReportButton => _reportButton;

        public LockableUiComponent ReportLock => _reportLock;

        public List<ShotParameter> ShotParameters => _shotParameters;

        /// <summary>
        /// The selected state is white in every color mode.
        /// </summary>
        public void SelectButton()
        {
            _text.color = Color.white;
            _icon.color = Color.white;
        }

        public void DeselectButton()
        {
            // In default mode a deselected button turns black. In any other mode it turns white,
            // the same as the selected state, so selection then shows no color change.
            var color = ServiceLocator.Instance.ColorChangeController.IsDefaultMode() ? Color.black : Color.white;
            
            _text.color = color;
            _icon.color = color;
        }

        private void Awake()
        {
            // Runs the project's serialized-field null check once on load, before any Select or
            // Deselect call uses _text or _icon.
            this.CheckForSerializeFieldNulls();
        }

        public void HandleReportClick()
        {
            // Only enables the image. Within this class, only DisableReportImage turns it off
            // again.
            _reportImage.enabled = true;
        }

        public void DisableReportImage()
        {
            _reportImage.enabled = false;
        }
    }
}
