/*
 * Maps a string-keyed dictionary to and from a JSON array of objects that each hold a key and a
 * value. ReadJson loads the whole array and fills a new dictionary. WriteJson walks the dictionary
 * and writes one {"key","value"} object per entry, handing each value back to the serializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// Converts json type of[{"key": key, "value": value},{},,,] to Dictionary<key,value>.
    /// </summary>
    public sealed class EventDataJsonConverter : JsonConverter
    {
        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            Type type;

            // For a generic type, only the open definition is tested, so Dictionary<,> passes with
            // any key and value types.
            if (objectType.IsGenericType)
            {
                type = objectType.GetGenericTypeDefinition();
                return typeof(Dictionary<,>).IsAssignableFrom(type);
            }

            type = typeof(IList<>).MakeGenericType(objectType);

            return type.IsAssignableFrom(objectType);
        }

        /// <inheritdoc />
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dictValue = new Dictionary<string, object>();
            var arrayObject = JArray.Load(reader);

            foreach (var property in arrayObject)
            {
                // The "key" and "value" names are matched ignoring case, and a repeated key
                // overwrites the earlier entry.
                dictValue[(string)((JObject)property).GetValue("key", StringComparison.OrdinalIgnoreCase)] = ((JObject)property).GetValue("value", StringComparison.OrdinalIgnoreCase).ToObject<object>();
            }

            return dictValue;
        }

        /// <inheritdoc />
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dictionaryValue = value as IDictionary<string, object>;

            writer.WriteStartArray();

            foreach (var entry in dictionaryValue)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("key");
                writer.WriteValue(entry.Key);

                writer.WritePropertyName("value");
                // Values are written through the serializer, so nested values follow its settings
                // and converters.
                serializer.Serialize(writer, entry.Value);

                writer.WriteEndObject();
            }

            writer.WriteEndArray();
        }
    }
}
