// Stand-in for SimpleJSON, written from 005_Zenlanix's calls (the licensing config file): a tree of
// JSON nodes read and set by key, where setting a value under keys that don't exist yet creates
// them. Parsing hands on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Reads JSON text into nodes; text that is no JSON throws.</summary>
        public static JSONNode Parse(string text)
        {
            var token = JToken.Parse(text);
            return JSONNode.FromToken(token);
        }
    }

    /// <summary>A JSON value. Indexing an object by a missing key gives a placeholder that turns
    /// into a real member when something is assigned under it.</summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get => null;
            set { }
        }

        /// <summary>The value as text ("" for objects and arrays).</summary>
        public virtual string Value
        {
            get => "";
            set { }
        }

        public static implicit operator JSONNode(string text) => text == null ? (JSONNode)new JSONNull() : new JSONString(text);

        public static implicit operator string(JSONNode node)
        {
            // A null or missing node gives null text here. The library returns the node's Value:
            // "null" for a JSON null, and "" for a missing key.
            if (node == null || node is JSONNull || node is JSONLazyCreator)
            {
                return null;
            }
            return node.Value;
        }

        public override string ToString() => ToString("");

        /// <summary>The node as JSON text, indented with the given prefix ("" for a plain layout).</summary>
        public string ToString(string indent)
        {
            var builder = new StringBuilder();
            Write(builder, indent ?? "", "");
            return builder.ToString();
        }

        internal abstract void Write(StringBuilder builder, string indent, string current);

        internal static JSONNode FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = new JSONObject();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        obj[property.Name] = FromToken(property.Value);
                    }
                    return obj;
                case JTokenType.Array:
                    var array = new JSONArray();
                    foreach (var item in (JArray)token)
                    {
                        array.Add(FromToken(item));
                    }
                    return array;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JSONNumber(Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture));
                case JTokenType.Boolean:
                    return new JSONBool((bool)((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return new JSONNull();
                default:
                    return new JSONString(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
            }
        }

        internal static string Escape(string text)
        {
            var builder = new StringBuilder();
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\\\"); break;
                    case '"': builder.Append("\\\""); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }
    }

    /// <summary>A JSON object: members kept in the order they were added.</summary>
    public class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> _members = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                int index = IndexOf(key);
                return index >= 0 ? _members[index].Value : new JSONLazyCreator(this, key);
            }
            set
            {
                value ??= new JSONNull();
                int index = IndexOf(key);
                if (index >= 0) _members[index] = new KeyValuePair<string, JSONNode>(key, value);
                else _members.Add(new KeyValuePair<string, JSONNode>(key, value));
            }
        }

        private int IndexOf(string key)
        {
            for (int i = 0; i < _members.Count; i++)
            {
                if (_members[i].Key == key) return i;
            }
            return -1;
        }

        internal override void Write(StringBuilder builder, string indent, string current)
        {
            if (_members.Count == 0)
            {
                builder.Append("{}");
                return;
            }

            string inner = current + indent;
            bool pretty = indent.Length > 0;
            builder.Append('{');
            for (int i = 0; i < _members.Count; i++)
            {
                if (i > 0) builder.Append(',');
                if (pretty) builder.Append('\n').Append(inner);
                builder.Append('"').Append(Escape(_members[i].Key)).Append("\":");
                if (pretty) builder.Append(' ');
                _members[i].Value.Write(builder, indent, inner);
            }
            if (pretty) builder.Append('\n').Append(current);
            builder.Append('}');
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        internal void Add(JSONNode item) => _items.Add(item ?? new JSONNull());

        internal override void Write(StringBuilder builder, string indent, string current)
        {
            string inner = current + indent;
            bool pretty = indent.Length > 0 && _items.Count > 0;
            builder.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0) builder.Append(',');
                if (pretty) builder.Append('\n').Append(inner);
                _items[i].Write(builder, indent, inner);
            }
            if (pretty) builder.Append('\n').Append(current);
            builder.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        private string _value;

        public JSONString(string value)
        {
            _value = value;
        }

        public override string Value
        {
            get => _value;
            set => _value = value;
        }

        internal override void Write(StringBuilder builder, string indent, string current)
        {
            builder.Append('"').Append(Escape(_value)).Append('"');
        }
    }

    public class JSONNumber : JSONNode
    {
        private double _value;

        public JSONNumber(double value)
        {
            _value = value;
        }

        public override string Value
        {
            get => _value.ToString("R", CultureInfo.InvariantCulture);
            set
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed)) _value = parsed;
            }
        }

        internal override void Write(StringBuilder builder, string indent, string current) => builder.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        private bool _value;

        public JSONBool(bool value)
        {
            _value = value;
        }

        public override string Value
        {
            get => _value ? "true" : "false";
            set
            {
                if (bool.TryParse(value, out var parsed)) _value = parsed;
            }
        }

        internal override void Write(StringBuilder builder, string indent, string current) => builder.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        public override string Value
        {
            get => "null";
            set { }
        }

        internal override void Write(StringBuilder builder, string indent, string current) => builder.Append("null");
    }

    /// <summary>What a missing key gives: assigning under it creates the object members on the
    /// way, in the node it was read from.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode _parent;
        private readonly string _key;
        private JSONObject _created;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            _parent = parent;
            _key = key;
        }

        public override JSONNode this[string key]
        {
            get => _created != null ? _created[key] : new JSONLazyCreator(this, key);
            set
            {
                Create()[key] = value;
            }
        }

        private JSONObject Create()
        {
            if (_created == null)
            {
                _created = new JSONObject();
                _parent[_key] = _created;
            }
            return _created;
        }

        internal override void Write(StringBuilder builder, string indent, string current) => builder.Append("null");
    }
}
