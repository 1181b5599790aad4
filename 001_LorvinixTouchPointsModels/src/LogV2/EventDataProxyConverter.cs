using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// Converts type from List<KvpLikeClass<key,value>> to Dictionary<key,value>.
    /// </summary>
    public sealed class EventDataProxyConverter : JsonConverter
    {
        /// <summary>
        /// Defines A structure like a Key/Value pair which we can json deserialize.
        /// </summary>
        /// <typeparam name="TTypeKey">The type of the key.</typeparam>
        /// <typeparam name="TTypeValue">The type of the value.</typeparam>
        private sealed class KvpLikeClass<TTypeKey, TTypeValue>
        {
            /// <summary>
            /// The entry Key.
            /// </summary>
            public TTypeKey Key { get; set; }

            /// <summary>
            /// The entry Value.
            /// </summary>
            public TTypeValue Value { get; set; }
        }
        
        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            Type type;

            if (objectType.IsGenericType)
            {
                type = objectType.GetGenericTypeDefinition();
                return
                    typeof(Dictionary<,>).IsAssignableFrom(type);
            }

            type = typeof(IList<>).MakeGenericType(objectType);

            return type.IsAssignableFrom(objectType);
        }

        /// <inheritdoc />
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A fresh default serializer is used rather than the caller's. Its own converters and
            // settings therefore do not affect the proxy list, and EventDataJsonConverter is added
            // explicitly for nested values.
            var serializerGen = JsonSerializer.CreateDefault();

            serializerGen.Converters.Add(new EventDataJsonConverter());
            // The reader must be positioned at a JSON array of objects with Key and Value members.
            // Value is read as object, so nested JSON stays as JSON token types.
            var proxies = serializerGen.Deserialize<List<KvpLikeClass<string, object>>>(reader);
            // ToDictionary throws on a repeated or null Key, unlike EventDataJsonConverter, which
            // lets the last duplicate win.
            return proxies.ToDictionary(pProxy => pProxy.Key, pProxy => pProxy.Value);
        }

        /// <inheritdoc />
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writing is delegated so both converters produce the same lowercase key/value array
            // shape.
            EventDataJsonConverter innerConverter = new EventDataJsonConverter();
            innerConverter.WriteJson(writer, value, serializer);
        }
    }
}
