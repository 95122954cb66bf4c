// Stand-in for the Unity engine's UI packages: TextMesh Pro (TMP_Text, TextMeshProUGUI, TextMeshPro,
// TMP_InputField, TMP_Dropdown, TMP_FontAsset). Text, values and events are kept; nothing is drawn and
// sizes are plain estimates from the font size.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum HorizontalAlignmentOptions { Left = 0x1, Center = 0x2, Right = 0x4, Justified = 0x8, Flush = 0x10, Geometry = 0x20 }

    /// <summary>Horizontal option in the low byte, vertical option in the high byte.</summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 0x101, Top = 0x102, TopRight = 0x104, TopJustified = 0x108,
        Left = 0x201, Center = 0x202, Right = 0x204, Justified = 0x208,
        BottomLeft = 0x401, Bottom = 0x402, BottomRight = 0x404, BottomJustified = 0x408,
        BaselineLeft = 0x801, Baseline = 0x802, BaselineRight = 0x804,
        MidlineLeft = 0x1001, Midline = 0x1002, MidlineRight = 0x1004,
        CaplineLeft = 0x2001, Capline = 0x2002, CaplineRight = 0x2004
    }

    [Flags]
    public enum FontStyles { Normal = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, LowerCase = 0x8, UpperCase = 0x10, SmallCaps = 0x20, Strikethrough = 0x40 }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = string.Empty;
        protected float m_fontSize = 36f;
        protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get => m_text;
            set
            {
                value ??= string.Empty;
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
            }
        }

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;

        public TMP_FontAsset font { get; set; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get; set; }
        public TextOverflowModes overflowMode { get; set; }
        public virtual Vector4 margin { get; set; }

        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }

        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }

        public float preferredWidth => GetPreferredValues(m_text).x;

        /// <summary>Estimate: half the font size per character of the longest line, one font size per line.</summary>
        public Vector2 GetPreferredValues(string text)
        {
            var lines = (text ?? string.Empty).Replace("\r", "").Split('\n');
            var longest = 0;
            foreach (var line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * m_fontSize * 0.5f + margin.x + margin.z, lines.Length * m_fontSize + margin.y + margin.w);
        }

        public Vector2 GetRenderedValues(bool onlyVisibleCharacters) => GetPreferredValues(m_text);

        /// <summary>
        /// Empty in this stub, so nothing is rebuilt or measured here. TextMesh Pro regenerates the
        /// mesh and text info at this call.
        /// </summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5,
            EmailAddress = 6, Password = 7, Pin = 8, Custom = 9
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        protected TMP_Text m_TextComponent;
        protected Graphic m_Placeholder;
        protected string m_Text = string.Empty;
        int m_CharacterLimit;

        [NonSerialized] bool m_Focused;
        [NonSerialized] int m_Caret;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();
        public OnValidateInput onValidateInput { get; set; }

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; ForceLabelUpdate(); } }
        public ContentType contentType { get; set; }
        public bool isFocused => m_Focused;

        public int characterLimit
        {
            get => m_CharacterLimit;
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        public int caretPosition
        {
            get => m_Caret;
            set => m_Caret = Mathf.Clamp(value, 0, m_Text.Length);
        }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        protected virtual void SetText(string value, bool sendCallback)
        {
            value ??= string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (m_Caret > m_Text.Length) m_Caret = m_Text.Length;
            ForceLabelUpdate();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        /// <summary>Shows the text (masked for passwords) in the text component and the placeholder while empty.</summary>
        public void ForceLabelUpdate()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin
                    ? new string('*', m_Text.Length)
                    : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_Focused) return;
            m_Focused = true;
            m_Caret = m_Text.Length;
        }

        void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        /// <summary>
        /// Both flags are ignored in this stub and the caret always jumps to the end. In TextMesh
        /// Pro, shift extends the selection up to the new caret position.
        /// </summary>
        public void MoveToEndOfLine(bool shift, bool ctrl) => m_Caret = m_Text.Length;

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            onSelect.Invoke(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            onDeselect.Invoke(m_Text);
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        RectTransform m_Template;
        TMP_Text m_CaptionText;
        int m_Value;
        List<OptionData> m_Options = new List<OptionData>();
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        [NonSerialized] GameObject m_Dropdown;
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool IsExpanded => m_Dropdown != null;

        public int value
        {
            get => m_Value;
            set => SetValue(value, true);
        }

        void SetValue(int value, bool sendCallback)
        {
            if (value == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            var data = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? string.Empty;
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }

        public void AddOptions(List<string> options)
        {
            foreach (var o in options) m_Options.Add(new OptionData(o));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Opens the list: a copy of the template under this dropdown.</summary>
        public void Show()
        {
            // The copy gets no item per option and no blocker behind it. TextMesh Pro's Show fills
            // the list with one item per option and adds a blocker that closes it on an outside
            // click.
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null) return;
            m_Dropdown = CreateDropdownList(m_Template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.transform.SetParent(transform, false);
            m_Dropdown.SetActive(true);
        }

        public void Hide()
        {
            if (m_Dropdown == null) return;
            DestroyDropdownList(m_Dropdown);
            m_Dropdown = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template) => (GameObject)Instantiate(template);
        protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
    }
}
