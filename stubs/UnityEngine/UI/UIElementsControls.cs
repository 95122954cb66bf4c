// Stand-in for the Unity engine's UI packages: UI Toolkit controls (TextElement, Label, Button, value fields,
// ScrollView) and the UXML factory/trait types. Values and change events work; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
        void SetValueWithoutNotify(T newValue);
    }

    public class TextElement : VisualElement
    {

        public new class UxmlTraits : VisualElement.UxmlTraits
        {
            readonly UxmlStringAttributeDescription m_Text = new UxmlStringAttributeDescription { name = "text" };

            public override void Init(VisualElement ve, IUxmlAttributes bag, CreationContext cc)
            {
                base.Init(ve, bag, cc);
                ((TextElement)ve).text = m_Text.GetValueFromBag(bag, cc);
            }
        }

        string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        /// <summary>Estimate: half the font size per character of the longest line, one font size per line.</summary>
        public Vector2 MeasureTextSize(string textToMeasure, float width, MeasureMode widthMode, float height, MeasureMode heightMode)
        {
            var fontSize = resolvedStyle.fontSize;
            var lines = (textToMeasure ?? string.Empty).Replace("\r", "").Split('\n');
            var longest = 0;
            foreach (var line in lines) longest = Math.Max(longest, line.Length);
            var w = longest * fontSize * 0.5f;
            var h = lines.Length * fontSize;
            if (widthMode == MeasureMode.Exactly) w = width;
            else if (widthMode == MeasureMode.AtMost) w = Mathf.Min(w, width);
            if (heightMode == MeasureMode.Exactly) h = height;
            else if (heightMode == MeasureMode.AtMost) h = Mathf.Min(h, height);
            return new Vector2(w, h);
        }
    }

    public class Label : TextElement
    {

        public Label() : this(string.Empty) { }
        public Label(string text) { this.text = text; }
    }

    /// <summary>Runs its clicked handlers when a ClickEvent reaches it while enabled.</summary>
    public class Button : TextElement
    {

        public event Action clicked;

        public Button() : this(null) { }
        public Button(Action clickEvent) { if (clickEvent != null) clicked += clickEvent; }

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            base.ExecuteDefaultAction(evt);
            if (evt is ClickEvent) clicked?.Invoke();
        }
    }

    public abstract class BindableElement : VisualElement { }

    /// <summary>A labelled value: setting a different value sends ChangeEvent&lt;T&gt;.</summary>
    public abstract class BaseField<TValueType> : BindableElement, INotifyValueChanged<TValueType>
    {
        protected TValueType m_Value;

        protected BaseField(string label) { this.label = label; }

        public string label { get; set; }

        public virtual TValueType value
        {
            get => m_Value;
            set
            {
                // This stub sends ChangeEvent whether or not the field is in a panel. Unity sends
                // it only while the field is attached to a panel; otherwise Unity just stores the
                // value.
                if (EqualityComparer<TValueType>.Default.Equals(m_Value, value)) return;
                var previous = m_Value;
                SetValueWithoutNotify(value);
                using var evt = ChangeEvent<TValueType>.GetPooled(previous, m_Value);
                evt.target = this;
                SendEvent(evt);
            }
        }

        public virtual void SetValueWithoutNotify(TValueType newValue) => m_Value = newValue;
    }

    public class Toggle : BaseField<bool>
    {

        public Toggle() : this(null) { }
        public Toggle(string label) : base(label) { }

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            base.ExecuteDefaultAction(evt);
            if (evt is ClickEvent) value = !value;
        }
    }

    public class Foldout : BindableElement, INotifyValueChanged<bool>
    {

        bool m_Value = true;
        readonly VisualElement m_Container = new VisualElement { name = "unity-content" };

        public Foldout()
        {
            HierarchyInsert(0, m_Container);
        }

        public override VisualElement contentContainer => m_Container;

        public bool value
        {
            get => m_Value;
            set
            {
                if (m_Value == value) return;
                var previous = m_Value;
                SetValueWithoutNotify(value);
                using var evt = ChangeEvent<bool>.GetPooled(previous, m_Value);
                evt.target = this;
                SendEvent(evt);
            }
        }

        public void SetValueWithoutNotify(bool newValue)
        {
            m_Value = newValue;
            m_Container.style.display = newValue ? DisplayStyle.Flex : DisplayStyle.None;
        }
    }

    public class TextField : BaseField<string>
    {

        public TextField() : this(null) { }
        public TextField(string label) : base(label) { m_Value = string.Empty; }

        public int maxLength { get; set; } = -1;
        int cursorIndex, selectIndex;

        public string text
        {
            get => value;
            set => this.value = value;
        }

        public override void SetValueWithoutNotify(string newValue)
        {
            newValue ??= string.Empty;
            if (maxLength >= 0 && newValue.Length > maxLength) newValue = newValue.Substring(0, maxLength);
            base.SetValueWithoutNotify(newValue);
            cursorIndex = selectIndex = Math.Min(cursorIndex, newValue.Length);
        }

        public void SelectAll()
        {
            selectIndex = 0;
            cursorIndex = m_Value?.Length ?? 0;
        }
    }

    /// <summary>
    /// Unity's DropdownField also holds a list of choices and an index. This stub holds only the
    /// string value and does no checking against choices.
    /// </summary>
    public class DropdownField : BaseField<string>
    {

        public DropdownField() : this(null) { }
        public DropdownField(string label) : base(label) { }
    }

    public abstract class BaseSlider<TValueType> : BaseField<TValueType> where TValueType : IComparable<TValueType>
    {
        protected BaseSlider(string label, TValueType start, TValueType end) : base(label)
        {
            lowValue = start;
            highValue = end;
        }

        public TValueType lowValue { get; set; }
        public TValueType highValue { get; set; }

        public override void SetValueWithoutNotify(TValueType newValue)
        {
            var min = lowValue.CompareTo(highValue) <= 0 ? lowValue : highValue;
            var max = lowValue.CompareTo(highValue) <= 0 ? highValue : lowValue;
            if (newValue.CompareTo(min) < 0) newValue = min;
            if (newValue.CompareTo(max) > 0) newValue = max;
            base.SetValueWithoutNotify(newValue);
        }
    }

    public class SliderInt : BaseSlider<int>
    {

        public SliderInt() : this(null) { }
        public SliderInt(string label, int start = 0, int end = 10) : base(label, start, end) { }
    }

    /// <summary>A range (x = min, y = max) kept within lowLimit..highLimit.</summary>
    public class MinMaxSlider : BaseField<Vector2>
    {

        public MinMaxSlider() : this(null) { }
        public MinMaxSlider(string label, float minValue = 0f, float maxValue = 10f, float minLimit = float.MinValue, float maxLimit = float.MaxValue)
            : base(label)
        {
            lowLimit = minLimit;
            highLimit = maxLimit;
            m_Value = new Vector2(minValue, maxValue);
        }

        public float lowLimit { get; set; }
        public float highLimit { get; set; }

        public override void SetValueWithoutNotify(Vector2 newValue)
        {
            var x = Mathf.Clamp(newValue.x, lowLimit, highLimit);
            var y = Mathf.Clamp(newValue.y, x, highLimit);
            base.SetValueWithoutNotify(new Vector2(x, y));
        }
    }

    public class Scroller : VisualElement
    {
        public float highValue { get; set; }
        public float value { get; set; }
    }

    /// <summary>Children go into its content container; the offset is kept within what the content overflows.</summary>
    public class ScrollView : VisualElement
    {

        internal sealed class ContentContainer : VisualElement
        {
            // The content is as tall as its children's pixel heights together (a column).
            internal override float DefaultHeight(float parentHeight)
            {
                var sum = 0f;
                foreach (var child in HierarchyChildren) sum += child.PixelHeight;
                return sum;
            }
        }

        readonly VisualElement m_Viewport = new VisualElement { name = "unity-content-viewport" };
        readonly ContentContainer m_Content = new ContentContainer { name = "unity-content-container" };
        readonly Scroller m_Vertical = new Scroller { name = "unity-vertical-scroller" };
        readonly Scroller m_Horizontal = new Scroller { name = "unity-horizontal-scroller" };
        Vector2 m_Offset;

        public ScrollView()
        {
            m_Viewport.HierarchyInsert(0, m_Content);
            HierarchyInsert(0, m_Viewport);
            HierarchyInsert(1, m_Vertical);
            HierarchyInsert(2, m_Horizontal);
        }

        public override VisualElement contentContainer => m_Content;
        public Scroller verticalScroller { get { UpdateScrollers(); return m_Vertical; } }
        public float verticalPageSize { get; set; } = -1f;

        /// <summary>
        /// Scroller ranges are refreshed only when verticalScroller is read or scrollOffset is set.
        /// Unity also refreshes them when the layout of the content or the viewport changes.
        /// </summary>
        void UpdateScrollers()
        {
            var content = m_Content.layout;
            var viewport = m_Viewport.layout;
            m_Vertical.highValue = float.IsNaN(content.height) ? 0f : Mathf.Max(0f, content.height - viewport.height);
            m_Horizontal.highValue = float.IsNaN(content.width) ? 0f : Mathf.Max(0f, content.width - viewport.width);
        }

        public Vector2 scrollOffset
        {
            get => m_Offset;
            set
            {
                UpdateScrollers();
                m_Offset = new Vector2(Mathf.Clamp(value.x, 0f, m_Horizontal.highValue), Mathf.Clamp(value.y, 0f, m_Vertical.highValue));
                m_Horizontal.value = m_Offset.x;
                m_Vertical.value = m_Offset.y;
                m_Content.transform.position = new Vector3(-m_Offset.x, -m_Offset.y, 0f);
            }
        }
    }

    // ---- UXML factories and traits ----

    public interface IUxmlAttributes
    {
        bool TryGetAttributeValue(string attributeName, out string value);
    }

    public struct CreationContext { }

    public struct UxmlChildElementDescription
    {
        public UxmlChildElementDescription(Type t) { elementName = t.Name; elementNamespace = t.Namespace; }
        public string elementName { get; }
        public string elementNamespace { get; }
    }

    public abstract class UxmlAttributeDescription
    {
        public string name { get; set; }

        protected bool TryGetValueFromBag(IUxmlAttributes bag, out string value)
        {
            value = null;
            return bag != null && name != null && bag.TryGetAttributeValue(name, out value);
        }
    }

    public abstract class TypedUxmlAttributeDescription<T> : UxmlAttributeDescription
    {
        public T defaultValue { get; set; }
        public abstract T GetValueFromBag(IUxmlAttributes bag, CreationContext cc);
    }

    public class UxmlStringAttributeDescription : TypedUxmlAttributeDescription<string>
    {
        public UxmlStringAttributeDescription() { defaultValue = string.Empty; }
        public override string GetValueFromBag(IUxmlAttributes bag, CreationContext cc) => TryGetValueFromBag(bag, out var v) ? v : defaultValue;
    }

    public class UxmlFloatAttributeDescription : TypedUxmlAttributeDescription<float>
    {
        public override float GetValueFromBag(IUxmlAttributes bag, CreationContext cc) =>
            TryGetValueFromBag(bag, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    }

    public class UxmlIntAttributeDescription : TypedUxmlAttributeDescription<int>
    {
        public override int GetValueFromBag(IUxmlAttributes bag, CreationContext cc) =>
            TryGetValueFromBag(bag, out var v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
    }

    public class UxmlBoolAttributeDescription : TypedUxmlAttributeDescription<bool>
    {
        public override bool GetValueFromBag(IUxmlAttributes bag, CreationContext cc) =>
            TryGetValueFromBag(bag, out var v) && bool.TryParse(v, out var b) ? b : defaultValue;
    }

    public class UxmlEnumAttributeDescription<T> : TypedUxmlAttributeDescription<T> where T : struct, IConvertible
    {
        public override T GetValueFromBag(IUxmlAttributes bag, CreationContext cc) =>
            TryGetValueFromBag(bag, out var v) && Enum.TryParse<T>(v, true, out var e) ? e : defaultValue;
    }

    public abstract class UxmlTraits
    {
        public virtual IEnumerable<UxmlChildElementDescription> uxmlChildElementsDescription
        {
            get { yield return new UxmlChildElementDescription(typeof(VisualElement)); }
        }

        public virtual void Init(VisualElement ve, IUxmlAttributes bag, CreationContext cc) { }
    }

    /// <summary>Builds an element of T from UXML attributes through its traits.</summary>
    public class UxmlFactory<TCreatedType, TTraits> where TCreatedType : VisualElement, new() where TTraits : UxmlTraits, new()
    {
        protected TTraits m_Traits = new TTraits();
    }
}

namespace UnityEngine.UIElements.Experimental
{
    /// <summary>
    /// This class is empty in the stub. Unity's Easing holds the easing functions, such as Linear
    /// and InQuad.
    /// </summary>
    public static class Easing
    {
    }
}
