/*
 * A Json.NET converter that writes and reads any type the DTO converter service supports by
 * passing through its DTO form. It uses the DataContext.Current that JsonNetSerializer sets around
 * each call.
 */
using System;
using Telvonex.Remoting.Common;
using Newtonsoft.Json;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{
	internal class CustomTypeConverter : JsonConverter
	{
		private readonly IDtoConverterService dtoConverterServiceService;

		public CustomTypeConverter(IDtoConverterService dtoConverterServiceService)
		{
			this.dtoConverterServiceService = dtoConverterServiceService;
		}

		public override bool CanConvert(Type objectType)
		{
			return dtoConverterServiceService.CanConvertToDtoFrom(objectType);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				Log.Error("Null value in json converter");
				throw new NotSupportedException("Null value in json converter");
			}

			var type = value.GetType();
			// The runtime type is used, not the declared one, so a derived value is converted as
			// itself.
			var dto = dtoConverterServiceService.ToDto(value, type, DataContext.Current);
			serializer.Serialize(writer, dto);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Reading mirrors writing: the JSON is parsed as the DTO type, then converted back to
			// the requested type.
			var dtoType = dtoConverterServiceService.GetDtoTypeFrom(objectType);
			var dto = serializer.Deserialize(reader, dtoType);
			return dtoConverterServiceService.FromDto(dto, objectType, DataContext.Current);
		}
	}
}
