// Stand-in for the WelneVio JSON library: a tree of JSON nodes, read from and written to text.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using WelneVio.Collections;

namespace WelneVio.Collections
{
    public class JSONNode
    {
        internal readonly JsonNode _node;

        internal JSONNode(JsonNode node) { _node = node; }
    }

    public class JSONObjectNode : JSONNode
    {
        public JSONObjectNode() : this(new JsonObject()) { }
        internal JSONObjectNode(JsonObject node) : base(node) { }

        private JsonObject Object { get { return (JsonObject)_node; } }

        public JSONNode GetChild(string name)
        {
            return Object.TryGetPropertyValue(name, out JsonNode child) && child != null ? new JSONNode(child) : null;
        }

        public int GetChildInt(string name, out bool found)
        {
            int value = 0;
            found = Object.TryGetPropertyValue(name, out JsonNode child) && child is JsonValue v && v.TryGetValue(out value);
            return value;
        }

        public void CreateChild(string name, DateTime value) { Object[name] = value.ToString("o", CultureInfo.InvariantCulture); }
        public void CreateChild(string name, int value) { Object[name] = value; }
    }

    public class JSONClassNode : JSONNode
    {
        private JSONClassNode() : base(null) { }

        /// <summary>A date written by CreateChild; success says whether the node held one.</summary>
        public static DateTime ToDateTime(JSONNode node, ref bool success, bool logErrors)
        {
            DateTime value = default(DateTime);
            success = node != null && node._node is JsonValue v && v.TryGetValue(out string text)
                && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value);
            if (!success && logErrors) UnityEngine.Debug.LogWarning("[WelneVio] Not a date: " + node?._node);
            return value;
        }
    }
}

namespace WelneVio
{
    public class JsonSerializer
    {
        public JSONNode Read(TextReader reader)
        {
            JsonNode node = JsonNode.Parse(reader.ReadToEnd());
            return node is JsonObject jsonObject ? new JSONObjectNode(jsonObject) : new JSONNode(node);
        }

        public void Write(JSONNode node, TextWriter writer) { writer.Write(node._node.ToJsonString()); }
    }
}
