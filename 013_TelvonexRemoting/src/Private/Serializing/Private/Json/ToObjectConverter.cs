using Newtonsoft.Json;
using System;

namespace Telvonex.Remoting.Private.Serializing.Private.Json
{
    /// <summary>
    /// A custom converter that deserializes object types as best it can.
    /// Object types embedded within json, like list of object or dictionary of string/object, needs converting.
    /// Newtonsoft.Json fails to deserialize it because it has no way of knowing which type to use.
    /// </summary>
    internal class ToObjectConverter : JsonConverter
    {
        /// <summary>
        /// Writing stays with the default serializer, so WriteJson is never reached.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Integer:
                    try
                    {
                        // JSON integers otherwise come back as long; those that fit become int,
                        // e.g. 42 becomes int.
                        return Convert.ToInt32(reader.Value);
                    }
                    catch (OverflowException)
                    {
                        // A larger value such as 3000000000 overflows int and keeps the reader's
                        // own value.
                        return reader.Value;
                    }
                default:
                    return serializer.Deserialize(reader);
            }
        }
    }
}
