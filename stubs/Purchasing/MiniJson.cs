// Stand-in of Unity IAP's JSON (MiniJson and MiniJSON.Json): dictionaries become objects, lists arrays, strings, numbers,
// bools and null themselves, anything else the string of its ToString(). The Facebook SDK's stand-in reads and writes through it.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class MiniJson
    {
        public static string JsonEncode(object json)
        {
            return MiniJSON.Json.Serialize(json);
        }
    }
}

namespace UnityEngine.Purchasing.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>Objects become dictionaries, arrays lists, numbers longs or doubles; text that is not JSON gives null.</summary>
        public static object Deserialize(string json)
        {
            // A null string throws ArgumentNullException here, while Unity's MiniJSON returns null
            // for it.
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    return Read(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case string text: writer.WriteStringValue(text); break;
                case bool flag: writer.WriteBooleanValue(flag); break;
                case float number: writer.WriteNumberValue(number); break;
                case double number: writer.WriteNumberValue(number); break;
                case decimal number: writer.WriteNumberValue(number); break;
                case ulong number: writer.WriteNumberValue(number); break;
                case sbyte or byte or short or ushort or int or uint or long: writer.WriteNumberValue(System.Convert.ToInt64(value)); break;
                case IDictionary dictionary:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IList list:
                    writer.WriteStartArray();
                    foreach (var item in list) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                default: writer.WriteStringValue(value.ToString()); break;
            }
        }

        static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object: return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return element.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
