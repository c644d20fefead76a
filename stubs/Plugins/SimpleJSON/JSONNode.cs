// Stand-in for the SimpleJSON plug-in's node classes: JSON is parsed and written by System.Text.Json;
// text that is no JSON parses to a string node.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonNode node;

        internal static JSONNode Wrap(JsonNode node) => node switch
        {
            null => null,
            JsonArray => new JSONArray { node = node },
            JsonObject => new JSONObject { node = node },
            _ => new JSONNode { node = node },
        };

        public static JSONNode Parse(string aJSON)
        {
            try { return Wrap(JsonNode.Parse(aJSON)); }
            catch (System.Text.Json.JsonException) { return aJSON; }
        }

        public JSONNode this[string aKey]
        {
            // A missing key gives null here, where SimpleJSON gives a lazy-creator node that
            // compares equal to null.
            get => Wrap(node[aKey]);
            set => node[aKey] = value?.node;
        }

        public JSONNode this[int aIndex] => Wrap(node[aIndex]);

        public static implicit operator string(JSONNode d) => d?.node?.ToString();
        public static implicit operator JSONNode(string s) => new JSONNode { node = JsonValue.Create(s) };
        public static implicit operator JSONNode(int n) => new JSONNode { node = JsonValue.Create(n) };

        public override string ToString() => node.ToJsonString();
    }

    public class JSONArray : JSONNode
    {
        public int Count => ((JsonArray)node).Count;
    }

    public class JSONObject : JSONNode
    {
        public JSONObject() { node = new JsonObject(); }
    }
}
