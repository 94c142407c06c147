// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): reads and writes the document files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Google.Cloud.Firestore
{
    internal static class Json
    {
        private const string TimestampKey = "timestampValue";

        public static Dictionary<string, object> Read(string text)
        {
            using var document = JsonDocument.Parse(text);
            return (Dictionary<string, object>)Value(document.RootElement);
        }

        public static string Write(IDictionary<string, object> fields)
        {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                Write(writer, fields);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static object Value(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var map = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject()) map[property.Name] = Value(property.Value);
                    if (map.Count == 1 && map.TryGetValue(TimestampKey, out var time) && time is string text)
                        return new Timestamp(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
                    return map;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray()) list.Add(Value(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    if (element.TryGetInt64(out var whole)) return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string text:
                    writer.WriteStringValue(text);
                    break;
                case bool flag:
                    writer.WriteBooleanValue(flag);
                    break;
                case Timestamp time:
                    writer.WriteStartObject();
                    writer.WriteString(TimestampKey, time.ToDateTime().ToString("o", CultureInfo.InvariantCulture));
                    writer.WriteEndObject();
                    break;
                case IDictionary<string, object> map:
                    writer.WriteStartObject();
                    foreach (var field in map)
                    {
                        writer.WritePropertyName(field.Key);
                        Write(writer, field.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable items:
                    writer.WriteStartArray();
                    foreach (var item in items) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case double or float or decimal:
                    writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
            }
        }
    }
}
