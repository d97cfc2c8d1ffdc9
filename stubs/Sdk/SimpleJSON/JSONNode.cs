// Stand-in for the SimpleJSON library's JSONNode: Parse hands the text to System.Text.Json. A key that
// is missing gives an empty node (Value "", AsBool false, null as a string); Parse of an empty text
// gives null.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement m_element;
        readonly bool m_exists;

        JSONNode(JsonElement element, bool exists)
        {
            m_element = element;
            m_exists = exists;
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
                return new JSONNode(doc.RootElement.Clone(), true);
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (m_exists && m_element.ValueKind == JsonValueKind.Object && m_element.TryGetProperty(aKey, out child))
                    return new JSONNode(child, true);
                // A missing key gives a non-null node here, so comparing it with == null is false.
                // In SimpleJSON, the placeholder for a missing key compares equal to null.
                return new JSONNode(default(JsonElement), false);
            }
        }

        public string Value
        {
            get
            {
                if (!m_exists) return "";
                switch (m_element.ValueKind)
                {
                    case JsonValueKind.String: return m_element.GetString();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    case JsonValueKind.Null: return "null";
                    default: return m_element.GetRawText();
                }
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                double d;
                if (m_exists && m_element.ValueKind == JsonValueKind.Number && m_element.TryGetDouble(out d)) return d != 0;
                return m_exists && m_element.ValueKind == JsonValueKind.String && Value.Length > 0;
            }
        }

        public static implicit operator string(JSONNode d) { return d == null || !d.m_exists ? null : d.Value; }

        public override string ToString() { return m_exists ? m_element.GetRawText() : ""; }
    }
}
