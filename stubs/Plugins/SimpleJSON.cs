// Stand-in for SimpleJSON: JSON.Parse and JSONNode over System.Text.Json's JsonNode; a missing key gives a node equal to null.
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Null when the text is not JSON.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            try
            {
                return new JSONNode(JsonNode.Parse(aJSON ?? string.Empty));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonNode node;     // null for a JSON null and for a missing key

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// Read-only in this stub: there is no setter, unlike SimpleJSON, where assigning to a key
        /// stores the child node.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                JsonNode child;
                return new JSONNode(obj != null && aKey != null && obj.TryGetPropertyValue(aKey, out child) ? child : null);
            }
        }

        /// <summary>
        /// Read-only here too, unlike SimpleJSON's index setter.
        /// </summary>
        public JSONNode this[int aIndex]
        {
            get
            {
                JsonArray array = node as JsonArray;
                return new JSONNode(array != null && aIndex >= 0 && aIndex < array.Count ? array[aIndex] : null);
            }
        }

        /// <summary>
        /// The text of a string, number or boolean; empty for anything else.
        /// </summary>
        public string Value
        {
            get
            {
                JsonValue value = node as JsonValue;
                if (value == null)
                    return string.Empty;
                string s;
                if (value.TryGetValue<string>(out s))
                    return s;
                return value.ToJsonString();
            }
        }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a.node == null;
            bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).node == null);
            return aNull && bNull;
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
            return node == null ? "null" : node.ToJsonString();
        }
    }
}
