// Stand-in for Segment.Serialization's JSON values (JsonElement, JsonObject, JsonArray), written
// from 005_Zenlanix's calls: objects built with indexers and initialisers from strings, numbers,
// booleans and other objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Segment.Serialization
{
    /// <summary>A JSON value.</summary>
    public abstract class JsonElement
    {
        /// <summary>
        /// Only string, int and bool convert implicitly in this stub; the library also converts
        /// other numbers such as long and double.
        /// </summary>
        public static implicit operator JsonElement(string value) => value == null ? (JsonElement)JsonNull.Instance : new JsonPrimitive(value, true);
        public static implicit operator JsonElement(int value) => new JsonPrimitive(value.ToString(CultureInfo.InvariantCulture), false);
        public static implicit operator JsonElement(bool value) => new JsonPrimitive(value ? "true" : "false", false);

        internal abstract void Write(StringBuilder builder);

        public override string ToString()
        {
            var builder = new StringBuilder();
            Write(builder);
            return builder.ToString();
        }

        internal static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\\\"); break;
                    case '"': builder.Append("\\\""); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }
    }

    /// <summary>A string, number or boolean.</summary>
    public class JsonPrimitive : JsonElement
    {
        internal JsonPrimitive(string content, bool isString)
        {
            Content = content;
            IsString = isString;
        }

        internal string Content { get; }
        internal bool IsString { get; }

        internal override void Write(StringBuilder builder)
        {
            if (IsString) WriteString(builder, Content);
            else builder.Append(Content);
        }
    }

    public class JsonNull : JsonElement
    {
        public static readonly JsonNull Instance = new JsonNull();

        internal override void Write(StringBuilder builder) => builder.Append("null");
    }

    /// <summary>A JSON object; members keep the order they were set in.</summary>
    public class JsonObject : JsonElement, IEnumerable<KeyValuePair<string, JsonElement>>
    {
        private readonly Dictionary<string, JsonElement> _content = new Dictionary<string, JsonElement>();
        private readonly List<string> _order = new List<string>();

        public JsonObject()
        {
        }

        /// <summary>A copy of the given members; null gives an empty object.</summary>
        public JsonObject(IDictionary<string, JsonElement> content)
        {
            if (content != null)
            {
                foreach (var pair in content)
                {
                    this[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>The members, as a copy.</summary>
        public IDictionary<string, JsonElement> Content
        {
            get
            {
                var copy = new Dictionary<string, JsonElement>();
                foreach (var key in _order) copy[key] = _content[key];
                return copy;
            }
        }

        public JsonElement this[string key]
        {
            get => _content.TryGetValue(key, out var value) ? value : null;
            set
            {
                if (!_content.ContainsKey(key)) _order.Add(key);
                _content[key] = value ?? JsonNull.Instance;
            }
        }

        public IEnumerator<KeyValuePair<string, JsonElement>> GetEnumerator()
        {
            foreach (var key in _order) yield return new KeyValuePair<string, JsonElement>(key, _content[key]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override void Write(StringBuilder builder)
        {
            builder.Append('{');
            bool first = true;
            foreach (var key in _order)
            {
                if (!first) builder.Append(',');
                first = false;
                WriteString(builder, key);
                builder.Append(':');
                _content[key].Write(builder);
            }
            builder.Append('}');
        }
    }

    /// <summary>A JSON array.</summary>
    public class JsonArray : JsonElement, IEnumerable<JsonElement>
    {
        private readonly List<JsonElement> _items = new List<JsonElement>();

        public void Add(JsonElement element) => _items.Add(element ?? JsonNull.Instance);

        public IEnumerator<JsonElement> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override void Write(StringBuilder builder)
        {
            builder.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0) builder.Append(',');
                _items[i].Write(builder);
            }
            builder.Append(']');
        }
    }
}
