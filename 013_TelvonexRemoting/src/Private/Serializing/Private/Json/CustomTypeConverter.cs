/*
 * Routes every type the IDtoConverterService accepts through that service. Writing converts the
 * value to its DTO and serializes the DTO; reading deserializes the service's DTO type and
 * converts it back. Both directions pass DataContext.Current, and a null value is logged and
 * rejected with NotSupportedException.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Newtonsoft.Json;
using System;

namespace Telvonex.Remoting.Private.Serializing.Private.Json
{
    internal class CustomTypeConverter : JsonConverter
    {
        private readonly IDtoConverterService dtoConverterServiceService;

        public CustomTypeConverter(IDtoConverterService dtoConverterServiceService)
        {
            this.dtoConverterServiceService = dtoConverterServiceService;
        }

        public override bool CanConvert(System.Type objectType)
        {
            return this.dtoConverterServiceService.CanConvertToDtoFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                Log.Error("Null value in json converter");
                throw new NotSupportedException("Null value in json converter");
            }

            // The runtime type is used, so a derived value is converted as itself rather than as
            // its declared type.
            var objectType = value.GetType();

            // A missing DataContext is only logged; ToDto still runs with null.
            if (DataContext.Current == null)
                Log.Error($"The {nameof(DataContext)} is null");

            var dto = this.dtoConverterServiceService.ToDto(value, objectType, DataContext.Current);

            serializer.Serialize(writer, dto);
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // existingValue is ignored; the result is whatever FromDto builds.
            var dtoType = this.dtoConverterServiceService.GetDtoTypeFrom(objectType);
            var dto = serializer.Deserialize(reader, dtoType);

            return this.dtoConverterServiceService.FromDto(dto, objectType, DataContext.Current);
        }
    }
}
