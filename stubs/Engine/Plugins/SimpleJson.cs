// Stand-in for the SimpleJson library, handing on to System.Text.Json: SerializeObject and
// DeserializeObject<T> over public fields. JsonObject is a dictionary whose nested objects are
// JsonObject, arrays JsonArray, strings string, whole numbers long and others double; its
// ToString() gives its JSON. A field of type object receives the nested JSON the same way, so its
// ToString() gives that JSON back.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    internal class JsonArray : List<object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public static class SimpleJson
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new TNode_Converter() },
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        public static string SerializeObject(object json) { return JsonSerializer.Serialize(json, json == null ? typeof(object) : json.GetType(), Options); }

        /// <summary>null when the text is not JSON of that shape.</summary>
        public static T DeserializeObject<T>(string json)
        {
            if (typeof(T) == typeof(JsonObject)) return (T)Read(JsonDocument.Parse(json).RootElement);
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject o = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JsonArray a = new JsonArray();
                    foreach (JsonElement x in e.EnumerateArray()) a.Add(Read(x));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>Reads a field of type object as JsonObject, JsonArray or a plain value; writes any value by its own type.</summary>
        class TNode_Converter : JsonConverter<object>
        {
            public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                using JsonDocument d = JsonDocument.ParseValue(ref reader);
                return SimpleJson.Read(d.RootElement);
            }

            public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
            {
                if (value == null) writer.WriteNullValue();
                else if (value.GetType() == typeof(object)) { writer.WriteStartObject(); writer.WriteEndObject(); }
                else JsonSerializer.Serialize(writer, value, value.GetType(), options);
            }
        }
    }
}
