// Stand-in for SimpleJSON (SimpleJSON library): a read-only JSON tree over Newtonsoft.Json's JToken, with SimpleJSON's forgiving lookups.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>The tree of the text; null for empty text. Malformed JSON throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
            {
                return new JSONNode(JToken.ReadFrom(reader));
            }
        }
    }

    /// <summary>
    /// A node of the tree. Looking up a key or index that is not there gives a missing node rather
    /// than an error; a missing node (or a JSON null) equals null, converts to a null string, and
    /// its own lookups are missing too, so chains like node["a"]["b"] never throw.
    /// </summary>
    public class JSONNode
    {
        private readonly JToken _token;

        internal JSONNode(JToken token)
        {
            _token = token;
        }

        private bool IsNull
        {
            get { return _token == null || _token.Type == JTokenType.Null; }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JObject obj = _token as JObject;
                return new JSONNode(obj == null ? null : obj[aKey]);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                JArray array = _token as JArray;
                return new JSONNode(array == null || aIndex < 0 || aIndex >= array.Count ? null : array[aIndex]);
            }
        }

        /// <summary>Entries of an object or an array; 0 for anything else.</summary>
        public int Count
        {
            get
            {
                JContainer container = _token as JContainer;
                return container == null ? 0 : container.Count;
            }
        }

        /// <summary>A string or number as text (true/false for booleans); an object or array as its JSON.</summary>
        public string Value
        {
            get
            {
                if (IsNull)
                {
                    return null;
                }
                JValue value = _token as JValue;
                if (value == null)
                {
                    return _token.ToString(Formatting.None);
                }
                if (value.Type == JTokenType.Boolean)
                {
                    return (bool)value.Value ? "true" : "false";
                }
                return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            if (b == null)
            {
                return aNull;
            }
            JSONNode other = b as JSONNode;
            if (other != null && other.IsNull)
            {
                return aNull;
            }
            return !aNull && ReferenceEquals(a, b);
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
            return _token == null ? 0 : _token.GetHashCode();
        }

        public override string ToString()
        {
            return IsNull ? "null" : _token.ToString(Formatting.None);
        }
    }
}
