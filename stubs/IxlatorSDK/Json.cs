// Stands in for the SDK's Json helper (namespace Json): a flat JSON object, written out by System.Text.Json.
using System.Collections.Generic;

namespace Json
{
    public class JsonProperty
    {
        internal readonly object Value;

        public JsonProperty(string value) { Value = value; }
        public JsonProperty(int value) { Value = value; }
        public JsonProperty(float value) { Value = value; }
    }

    public class JsonObject
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public JsonProperty this[string key] { set { _values[key] = value.Value; } }

        public override string ToString() => System.Text.Json.JsonSerializer.Serialize(_values);
    }
}
