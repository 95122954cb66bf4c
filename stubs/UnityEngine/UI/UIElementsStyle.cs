// Stand-in for the Unity engine's UI packages: UI Toolkit style values (Length, Style* values, inline
// style, resolved style, style sheets). Values are held; no style sheet is parsed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public enum StyleKeyword { Undefined = 0, Null = 1, Auto = 2, None = 3, Initial = 4 }
    public enum LengthUnit { Pixel = 0, Percent = 1 }
    public enum DisplayStyle { Flex = 0, None = 1 }
    public enum Visibility { Visible = 0, Hidden = 1 }
    public enum Position { Relative = 0, Absolute = 1 }
    public enum Overflow { Visible = 0, Hidden = 1 }
    public enum WhiteSpace { Normal = 0, NoWrap = 1 }
    public enum PickingMode { Position = 0, Ignore = 1 }

    public struct Length : IEquatable<Length>
    {
        public float value { get; set; }
        public LengthUnit unit { get; set; }

        public Length(float value) : this(value, LengthUnit.Pixel) { }
        public Length(float value, LengthUnit unit) { this.value = value; this.unit = unit; }

        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);
        public static implicit operator Length(float value) => new Length(value);

        public bool Equals(Length other) => value.Equals(other.value) && unit == other.unit;
        public override bool Equals(object obj) => obj is Length l && Equals(l);
        public override int GetHashCode() => value.GetHashCode() ^ (int)unit;
        public static bool operator ==(Length a, Length b) => a.Equals(b);
        public static bool operator !=(Length a, Length b) => !a.Equals(b);
        public override string ToString() => unit == LengthUnit.Percent ? value + "%" : value + "px";
    }

    public struct StyleLength : IEquatable<StyleLength>
    {
        Length m_Value;
        public Length value { get => m_Value; set { m_Value = value; keyword = StyleKeyword.Undefined; } }
        public StyleKeyword keyword { get; set; }

        public StyleLength(float v) : this(new Length(v)) { }
        public StyleLength(Length v) { m_Value = v; keyword = StyleKeyword.Undefined; }
        public StyleLength(StyleKeyword keyword) { m_Value = default; this.keyword = keyword; }

        public static implicit operator StyleLength(float v) => new StyleLength(v);
        public static implicit operator StyleLength(Length v) => new StyleLength(v);
        public static implicit operator StyleLength(StyleKeyword k) => new StyleLength(k);

        public bool Equals(StyleLength other) => keyword == other.keyword && EqualityComparer<Length>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleLength other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleLength a, StyleLength b) => a.Equals(b);
        public static bool operator !=(StyleLength a, StyleLength b) => !a.Equals(b);
    }

    public struct StyleFloat : IEquatable<StyleFloat>
    {
        float m_Value;
        public float value { get => m_Value; set { m_Value = value; keyword = StyleKeyword.Undefined; } }
        public StyleKeyword keyword { get; set; }

        public StyleFloat(float v) { m_Value = v; keyword = StyleKeyword.Undefined; }
        public StyleFloat(StyleKeyword keyword) { m_Value = default; this.keyword = keyword; }

        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
        public static implicit operator StyleFloat(StyleKeyword k) => new StyleFloat(k);

        public bool Equals(StyleFloat other) => keyword == other.keyword && EqualityComparer<float>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleFloat other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleFloat a, StyleFloat b) => a.Equals(b);
        public static bool operator !=(StyleFloat a, StyleFloat b) => !a.Equals(b);
    }

    public struct StyleColor : IEquatable<StyleColor>
    {
        Color m_Value;
        public Color value { get => m_Value; set { m_Value = value; keyword = StyleKeyword.Undefined; } }
        public StyleKeyword keyword { get; set; }

        public StyleColor(Color v) { m_Value = v; keyword = StyleKeyword.Undefined; }
        public StyleColor(StyleKeyword keyword) { m_Value = default; this.keyword = keyword; }

        public static implicit operator StyleColor(Color v) => new StyleColor(v);
        public static implicit operator StyleColor(StyleKeyword k) => new StyleColor(k);

        public bool Equals(StyleColor other) => keyword == other.keyword && EqualityComparer<Color>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleColor other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleColor a, StyleColor b) => a.Equals(b);
        public static bool operator !=(StyleColor a, StyleColor b) => !a.Equals(b);
    }

    public struct StyleEnum<T> : IEquatable<StyleEnum<T>> where T : struct, IConvertible
    {
        T m_Value;
        public T value { get => m_Value; set { m_Value = value; keyword = StyleKeyword.Undefined; } }
        public StyleKeyword keyword { get; set; }

        public StyleEnum(T v) { m_Value = v; keyword = StyleKeyword.Undefined; }
        public StyleEnum(StyleKeyword keyword) { m_Value = default; this.keyword = keyword; }

        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
        public static implicit operator StyleEnum<T>(StyleKeyword k) => new StyleEnum<T>(k);

        public bool Equals(StyleEnum<T> other) => keyword == other.keyword && EqualityComparer<T>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleEnum<T> other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleEnum<T> a, StyleEnum<T> b) => a.Equals(b);
        public static bool operator !=(StyleEnum<T> a, StyleEnum<T> b) => !a.Equals(b);
    }

    /// <summary>
    /// Only a sprite is held here. Unity's Background can also hold a texture, a render texture or
    /// a vector image.
    /// </summary>
    public struct Background
    {
        public Sprite sprite { get; set; }
    }

    public struct StyleBackground : IEquatable<StyleBackground>
    {
        Background m_Value;
        public Background value { get => m_Value; set { m_Value = value; keyword = StyleKeyword.Undefined; } }
        public StyleKeyword keyword { get; set; }

        public StyleBackground(Background v) { m_Value = v; keyword = StyleKeyword.Undefined; }
        public StyleBackground(StyleKeyword keyword) { m_Value = default; this.keyword = keyword; }

        public static implicit operator StyleBackground(Background v) => new StyleBackground(v);
        public static implicit operator StyleBackground(StyleKeyword k) => new StyleBackground(k);

        public bool Equals(StyleBackground other) => keyword == other.keyword && EqualityComparer<Background>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleBackground other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleBackground a, StyleBackground b) => a.Equals(b);
        public static bool operator !=(StyleBackground a, StyleBackground b) => !a.Equals(b);
    }

    public struct Scale
    {
        Vector3 m_Scale;
        public Scale(Vector3 scale) { m_Scale = scale; }
    }

    /// <summary>
    /// Unlike Unity's StyleScale, this stub has no value property, no keyword constructor and no
    /// implicit conversions. The held Scale cannot be read back.
    /// </summary>
    public struct StyleScale : IEquatable<StyleScale>
    {
        Scale m_Value;
        public StyleKeyword keyword { get; set; }

        public StyleScale(Scale v) { m_Value = v; keyword = StyleKeyword.Undefined; }

        public bool Equals(StyleScale other) => keyword == other.keyword && EqualityComparer<Scale>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleScale other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleScale a, StyleScale b) => a.Equals(b);
        public static bool operator !=(StyleScale a, StyleScale b) => !a.Equals(b);
    }

    public struct FontDefinition
    {
        public Object fontAsset { get; set; }
    }

    public struct StyleFontDefinition : IEquatable<StyleFontDefinition>
    {
        FontDefinition m_Value;
        public FontDefinition value { get => m_Value; set { m_Value = value; keyword = StyleKeyword.Undefined; } }
        public StyleKeyword keyword { get; set; }

        public StyleFontDefinition(FontDefinition v) { m_Value = v; keyword = StyleKeyword.Undefined; }
        public StyleFontDefinition(StyleKeyword keyword) { m_Value = default; this.keyword = keyword; }

        public static implicit operator StyleFontDefinition(FontDefinition v) => new StyleFontDefinition(v);
        public static implicit operator StyleFontDefinition(StyleKeyword k) => new StyleFontDefinition(k);

        public bool Equals(StyleFontDefinition other) => keyword == other.keyword && EqualityComparer<FontDefinition>.Default.Equals(m_Value, other.m_Value);
        public override bool Equals(object obj) => obj is StyleFontDefinition other && Equals(other);
        public override int GetHashCode() => m_Value.GetHashCode() ^ (int)keyword;
        public static bool operator ==(StyleFontDefinition a, StyleFontDefinition b) => a.Equals(b);
        public static bool operator !=(StyleFontDefinition a, StyleFontDefinition b) => !a.Equals(b);
    }

    /// <summary>The inline style of an element: every property starts unset (keyword Null).</summary>
    public interface IStyle
    {
        StyleEnum<DisplayStyle> display { get; set; }
        StyleEnum<Visibility> visibility { get; set; }
        StyleEnum<Position> position { get; set; }
        StyleEnum<Overflow> overflow { get; set; }
        StyleEnum<WhiteSpace> whiteSpace { get; set; }
        StyleLength left { get; set; }
        StyleLength top { get; set; }
        StyleLength right { get; set; }
        StyleLength bottom { get; set; }
        StyleLength width { get; set; }
        StyleLength height { get; set; }
        StyleLength minWidth { get; set; }
        StyleLength minHeight { get; set; }
        StyleLength maxWidth { get; set; }
        StyleLength maxHeight { get; set; }
        StyleLength fontSize { get; set; }
        StyleFloat opacity { get; set; }
        StyleColor color { get; set; }
        StyleColor backgroundColor { get; set; }
        StyleColor unityBackgroundImageTintColor { get; set; }
        StyleBackground backgroundImage { get; set; }
        StyleFontDefinition unityFontDefinition { get; set; }
        StyleLength borderTopLeftRadius { get; set; }
        StyleLength borderTopRightRadius { get; set; }
        StyleLength borderBottomLeftRadius { get; set; }
        StyleLength borderBottomRightRadius { get; set; }
        StyleFloat borderTopWidth { get; set; }
        StyleFloat borderRightWidth { get; set; }
        StyleFloat borderBottomWidth { get; set; }
        StyleFloat borderLeftWidth { get; set; }
    }

    sealed class InlineStyle : IStyle
    {
        public StyleEnum<DisplayStyle> display { get; set; } = StyleKeyword.Null;
        public StyleEnum<Visibility> visibility { get; set; } = StyleKeyword.Null;
        public StyleEnum<Position> position { get; set; } = StyleKeyword.Null;
        public StyleEnum<Overflow> overflow { get; set; } = StyleKeyword.Null;
        public StyleEnum<WhiteSpace> whiteSpace { get; set; } = StyleKeyword.Null;
        public StyleLength left { get; set; } = StyleKeyword.Null;
        public StyleLength top { get; set; } = StyleKeyword.Null;
        public StyleLength right { get; set; } = StyleKeyword.Null;
        public StyleLength bottom { get; set; } = StyleKeyword.Null;
        public StyleLength width { get; set; } = StyleKeyword.Null;
        public StyleLength height { get; set; } = StyleKeyword.Null;
        public StyleLength minWidth { get; set; } = StyleKeyword.Null;
        public StyleLength minHeight { get; set; } = StyleKeyword.Null;
        public StyleLength maxWidth { get; set; } = StyleKeyword.Null;
        public StyleLength maxHeight { get; set; } = StyleKeyword.Null;
        public StyleLength fontSize { get; set; } = StyleKeyword.Null;
        public StyleFloat opacity { get; set; } = StyleKeyword.Null;
        public StyleColor color { get; set; } = StyleKeyword.Null;
        public StyleColor backgroundColor { get; set; } = StyleKeyword.Null;
        public StyleColor unityBackgroundImageTintColor { get; set; } = StyleKeyword.Null;
        public StyleBackground backgroundImage { get; set; } = StyleKeyword.Null;
        public StyleFontDefinition unityFontDefinition { get; set; } = StyleKeyword.Null;
        public StyleLength borderTopLeftRadius { get; set; } = StyleKeyword.Null;
        public StyleLength borderTopRightRadius { get; set; } = StyleKeyword.Null;
        public StyleLength borderBottomLeftRadius { get; set; } = StyleKeyword.Null;
        public StyleLength borderBottomRightRadius { get; set; } = StyleKeyword.Null;
        public StyleFloat borderTopWidth { get; set; } = StyleKeyword.Null;
        public StyleFloat borderRightWidth { get; set; } = StyleKeyword.Null;
        public StyleFloat borderBottomWidth { get; set; } = StyleKeyword.Null;
        public StyleFloat borderLeftWidth { get; set; } = StyleKeyword.Null;
    }

    /// <summary>The values in force: the inline style where set, else the defaults (and the layout for sizes).</summary>
    public interface IResolvedStyle
    {
        float width { get; }
        float height { get; }
        float fontSize { get; }
        FontDefinition unityFontDefinition { get; }
    }

    sealed class ResolvedStyle : IResolvedStyle
    {
        readonly VisualElement m_Owner;
        public ResolvedStyle(VisualElement owner) { m_Owner = owner; }

        public float width => m_Owner.layout.width;
        public float height => m_Owner.layout.height;

        public float fontSize
        {
            get
            {
                // Only inline styles count, nearest element first, and 12 is used when none is
                // set. Unity also takes the size from style sheets. For example, a parent at 20
                // and a child at 50% give 10.
                for (var e = m_Owner; e != null; e = e.parent)
                {
                    var f = e.style.fontSize;
                    if (f.keyword == StyleKeyword.Undefined)
                        return f.value.unit == LengthUnit.Percent && e.parent != null ? e.parent.resolvedStyle.fontSize * f.value.value / 100f : f.value.value;
                }
                return 12f;
            }
        }

        public FontDefinition unityFontDefinition
        {
            get
            {
                for (var e = m_Owner; e != null; e = e.parent)
                    if (e.style.unityFontDefinition.keyword == StyleKeyword.Undefined) return e.style.unityFontDefinition.value;
                return default;
            }
        }
    }

    public struct CustomStyleProperty<T>
    {
        public string name { get; }
        public CustomStyleProperty(string propertyName) { name = propertyName; }
    }

    /// <summary>Custom properties come from style sheets; none are parsed, so no value is found.</summary>
    public interface ICustomStyle
    {
        bool TryGetValue<T>(CustomStyleProperty<T> property, out T value);
    }

    sealed class EmptyCustomStyle : ICustomStyle
    {
        public bool TryGetValue<T>(CustomStyleProperty<T> property, out T value)
        {
            value = default;
            return false;
        }
    }

    public class StyleSheet : ScriptableObject { }

    public struct VisualElementStyleSheetSet
    {
        readonly VisualElement m_Element;
        internal VisualElementStyleSheetSet(VisualElement element) { m_Element = element; }

        List<StyleSheet> list => m_Element.m_StyleSheets ??= new List<StyleSheet>();

        public void Add(StyleSheet styleSheet)
        {
            if (styleSheet == null) throw new ArgumentNullException(nameof(styleSheet));
            if (!list.Contains(styleSheet)) list.Add(styleSheet);
        }

        public bool Remove(StyleSheet styleSheet)
        {
            if (styleSheet == null) throw new ArgumentNullException(nameof(styleSheet));
            return list.Remove(styleSheet);
        }

    }
}
