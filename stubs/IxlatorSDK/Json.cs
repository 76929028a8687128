// Stands in for the SDK's Json helper (namespace Json): a flat JSON object, written out by System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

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
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public JsonProperty this[string key] { set { _values[key] = value.Value; } }

        public override string ToString() => JsonSerializer.Serialize(_values, Options);
    }
}
