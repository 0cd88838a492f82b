// Stand-in for the SimpleJSON reader: JSON.Parse gives a JSONNode that is indexed by key or
// position, counts its children, converts to its value as a string and prints as JSON. Built on
// System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json) { return new JSONNode(JsonDocument.Parse(json).RootElement); }
    }

    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        // A missing key answers an empty node: it counts 0 children and its value is empty.
        public JSONNode this[string key]
        {
            get { return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var v) ? v : default(JsonElement)); }
        }

        public JSONNode this[int index]
        {
            get { return element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength() ? new JSONNode(element[index]) : null; }
        }

        public int Count
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array) return element.GetArrayLength();
                return element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Count() : 0;
            }
        }

        private string Value { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : ToString(); } }

        public override string ToString() { return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText(); }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
    }
}
