using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaLin.Common.JsonSerialization
{
    /// <summary>
    /// A enum converter that provide a option to specify a fallback option if the specified enum value cannot be parsed.
    /// </summary>
    /// <typeparam name="T">The enum type</typeparam>
    public class FallbackValueEnumConverter<T>: StringEnumConverter where T: Enum
    {
        private readonly T fallbackValue;

        public FallbackValueEnumConverter(T fallbackValue)
        {
            this.fallbackValue = fallbackValue;
        }

        /// <summary>
        /// Any non-fatal failure in the base parsing, such as an enum name the type does not
        /// define, yields the fallback value instead of an exception.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return this.fallbackValue;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            // Restricts the converter to enum types only, on top of what the base accepts.
            return base.CanConvert(objectType) && objectType.GetTypeInfo().IsEnum;
        }
    }
}
