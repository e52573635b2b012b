// Stand-in for SimpleJSON (not served by a package registry): a tree of nodes over System.Text.Json's parser.
// A missing key or a JSON null gives a node that == null.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey] => JSONNull.missing;
        public virtual JSONNode this[int aIndex] => JSONNull.missing;
        public virtual string Value => "";
        public virtual int Count => 0;
        public JSONObject AsObject => this as JSONObject;
        public JSONArray AsArray => this as JSONArray;

        public static JSONNode Parse(string aJSON) => From(JsonNode.Parse(aJSON));

        internal static JSONNode From(JsonNode node) => node switch
        {
            JsonObject o => new JSONObject(o),
            JsonArray a => new JSONArray(a),
            JsonValue v => new JSONValue(v),
            _ => JSONNull.missing,
        };

        public static bool operator ==(JSONNode a, object b) => (a is null || a is JSONNull) ? b is null || b is JSONNull : ReferenceEquals(a, b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class JSONObject : JSONNode
    {
        readonly JsonObject node;
        internal JSONObject(JsonObject node) { this.node = node; }
        /// <summary>
        /// SimpleJSON returns a lazy creator for a missing key, which adds the key once something
        /// is assigned to it; nodes here have no setters, so a missing key gives the shared
        /// JSONNull.
        /// </summary>
        public override JSONNode this[string aKey] => node.TryGetPropertyValue(aKey, out JsonNode value) ? From(value) : JSONNull.missing;
        public override int Count => node.Count;
        public override string ToString() => node.ToJsonString();
    }

    public class JSONArray : JSONNode
    {
        readonly JsonArray node;
        internal JSONArray(JsonArray node) { this.node = node; }
        public override JSONNode this[int aIndex] => aIndex >= 0 && aIndex < node.Count ? From(node[aIndex]) : JSONNull.missing;
        public override int Count => node.Count;
        public override string ToString() => node.ToJsonString();
    }

    public class JSONValue : JSONNode
    {
        readonly JsonValue node;
        internal JSONValue(JsonValue node) { this.node = node; }
        public override string Value => node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        public override string ToString() => node.ToJsonString();
    }

    public class JSONNull : JSONNode
    {
        internal static readonly JSONNull missing = new JSONNull();
        public override string ToString() => "null";
    }
}
