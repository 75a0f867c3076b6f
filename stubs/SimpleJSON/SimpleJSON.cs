// Stand-in for SimpleJSON: JSON.Parse and JSONNode/JSONArray as the game calls them, handing on to Newtonsoft.Json's JToken.
// A missing key gives an empty node that compares equal to null, as SimpleJSON's does.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            // An unknown escape such as "\ " keeps the character, so text escaped by Regex.Escape still reads.
            string text = Regex.Replace(aJSON, @"\\(.)", m => "\"\\/bfnrtu".IndexOf(m.Groups[1].Value[0]) >= 0 ? m.Value : m.Groups[1].Value);
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
            JToken token = JToken.ReadFrom(reader);
            if (reader.Read()) throw new JsonReaderException("Unexpected text after the JSON value.");
            return JSONNode.Wrap(token);
        }
    }

    public class JSONNode
    {
        internal readonly JToken token;

        internal JSONNode(JToken token) { this.token = token; }
        internal static JSONNode Wrap(JToken t) => t is JArray ? new JSONArray(t) : new JSONNode(t);

        public JSONNode this[string key]
        {
            get => Wrap((token as JObject)?[key]);
            set { if (token is JObject o) o[key] = value?.token ?? JValue.CreateNull(); }
        }

        public JSONNode this[int index] => Wrap(token is JArray a && index >= 0 && index < a.Count ? a[index] : null);

        public int Count => token is JContainer c ? c.Count : 0;
        public bool IsString => token?.Type == JTokenType.String;
        public bool IsArray => token is JArray;
        public bool IsNull => token?.Type == JTokenType.Null;
        /// <summary>
        /// For a missing key this gives a new empty array that stays detached from the parent node.
        /// SimpleJSON's lazy node also stores the new array under that key.
        /// </summary>
        public JSONArray AsArray => this as JSONArray ?? (token == null ? new JSONArray(new JArray()) : null);

        public string Value => !(token is JValue v) ? "" : v.Type == JTokenType.Null ? "null"
            : v.Type == JTokenType.Boolean ? ((bool)v ? "true" : "false") : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture);
        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;
        public int AsInt => (int)AsDouble;

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (token is JObject o) foreach (var p in o.Properties()) yield return new KeyValuePair<string, JSONNode>(p.Name, Wrap(p.Value));
            if (token is JArray a) foreach (JToken t in a) yield return new KeyValuePair<string, JSONNode>("", Wrap(t));
        }

        public override string ToString() => token == null ? "" : token.ToString(Formatting.None);

        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator JSONNode(int n) => new JSONNode(new JValue(n));
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> pair) => pair.Value;

        static bool IsNullish(object o) => o is null || o is JSONNode n && (n.token == null || n.token.Type == JTokenType.Null);
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || (IsNullish(a) ? IsNullish(b) : a.Equals(b));
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        /// <summary>
        /// SimpleJSON's Equals compares references only. Here a string matches a string node with
        /// the same text, and two nodes match when their JSON is deeply equal, which == then uses.
        /// </summary>
        public override bool Equals(object obj) => obj is string s ? IsString && Value == s : obj is JSONNode n && JToken.DeepEquals(token, n.token);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JToken token) : base(token) { }
    }
}
