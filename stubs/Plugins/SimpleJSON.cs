// Stand-in for the SimpleJSON API (JSON, JSONNode, JSONClass, JSONArray) that the project's scripts read their
// lists and language files with: JSON.Parse builds a read-only node tree through System.Text.Json. Only what the
// callers use: [string], [int], Value, AsInt, AsObject, AsArray, Children, Count, (string) conversion,
// == / != against null or a string, and ToString giving the node's JSON text. A key that is not there gives a
// node whose Value is "" and AsInt 0, whose AsObject / AsArray is empty, and that equals null.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace BelteMex.Network
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return JSONNode.From(document.RootElement);
            }
        }
    }

    public class JSONNode
    {
        static readonly JSONNode missing = new JSONNode(null, string.Empty);

        readonly string value;
        readonly string json;

        protected JSONNode(string value, string json)
        {
            this.value = value;
            this.json = json;
        }

        internal static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass node = new JSONClass(element.GetRawText());
                    foreach (JsonProperty property in element.EnumerateObject())
                        node.items[property.Name] = From(property.Value);
                    return node;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray(element.GetRawText());
                    foreach (JsonElement item in element.EnumerateArray())
                        array.items.Add(From(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONNode(element.GetString(), element.GetRawText());
                default:
                    return new JSONNode(element.GetRawText(), element.GetRawText());
            }
        }

        bool IsMissing { get { return value == null && !(this is JSONClass) && !(this is JSONArray); } }

        public virtual JSONNode this[string key] { get { return missing; } }
        public virtual JSONNode this[int index] { get { return missing; } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        public string Value { get { return value ?? string.Empty; } }

        public int AsInt
        {
            get
            {
                int result;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
        }

        // A missing key reads as an empty object or array, so that a caller counts no items in it.
        public JSONClass AsObject { get { return this as JSONClass ?? (IsMissing ? new JSONClass("{}") : null); } }
        public JSONArray AsArray { get { return this as JSONArray ?? (IsMissing ? new JSONArray("[]") : null); } }

        public static implicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        // A missing key equals null; against a string, a plain value compares by its text; otherwise by reference.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a.IsMissing;
            JSONNode other = b as JSONNode;
            if (b == null || (!ReferenceEquals(other, null) && other.IsMissing))
                return aNull;
            string text = b as string;
            return text != null && !ReferenceEquals(a, null) && !(a is JSONClass) && !(a is JSONArray) && a.Value == text;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return json;
        }
    }

    public class JSONClass : JSONNode
    {
        internal readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

        internal JSONClass(string json) : base(null, json)
        {
        }

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return key != null && items.TryGetValue(key, out node) ? node : base[key];
            }
        }

        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Children { get { return items.Values; } }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        internal JSONArray(string json) : base(null, json)
        {
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : base[index]; }
        }

        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Children { get { return items; } }
    }
}
