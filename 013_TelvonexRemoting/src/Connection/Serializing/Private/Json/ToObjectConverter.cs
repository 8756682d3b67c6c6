/*
 * Reads JSON integers into properties declared as object as int where they fit, such as 42, and
 * keeps the value as read when they overflow, such as 3000000000. Every other token is read by the
 * serializer untyped. It never writes, so Json.NET serializes such values in its usual way.
 */
using System;
using System.Globalization;

using Newtonsoft.Json;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{
	internal class ToObjectConverter : JsonConverter
	{
		public override bool CanWrite => false;

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(object);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Integer)
			{
				try
				{
					return Convert.ToInt32(reader.Value, CultureInfo.InvariantCulture);
				}
				catch (OverflowException)
				{
					return reader.Value;
				}
			}
			return serializer.Deserialize(reader);
		}
	}
}
