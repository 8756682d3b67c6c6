/*
 * Turns a JSON device object into the BaseDeviceDto subclass named by its "type" property.
 * ReadJson buffers the object as a JObject, and GetDeviceDtoType maps "type" through
 * NetworkInterfaceDeviceType to a concrete class. The buffered text is then deserialized again as
 * that class with ConcreteClassSettings, whose resolver stops the concrete class from picking up a
 * converter. A missing or unmappable type becomes UnknownDeviceDto.
 */
using System;
using IxtaLin.NetworkSettings.Responses;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaLin.NetworkSettings.Private
{
    internal class BaseDeviceDtoConverter : JsonConverter
    {
        private static readonly JsonSerializerSettings ConcreteClassSettings = new JsonSerializerSettings
            { ContractResolver = new BaseDeviceDtoConcreteContractResolver() };

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var deviceDto = (BaseDeviceDto)value;
            writer.WriteValue(deviceDto);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loading the whole object first lets "type" be read wherever it appears among the
            // keys.
            var jObject = JObject.Load(reader);
            var jsonToDeserialize = jObject.ToString();
            var typeToDeserialize = GetDeviceDtoType(jObject["type"]);
            return JsonConvert.DeserializeObject(jsonToDeserialize, typeToDeserialize, ConcreteClassSettings);
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact base type matches, so concrete subclasses such as WiredDeviceDto
            // never reach this converter through CanConvert.
            return objectType == typeof(BaseDeviceDto);
        }

        private static Type GetDeviceDtoType(JToken token)
        {
            // We do this by trying to map the value of the "type" property to the NetworkInterfaceDeviceType enum
            // A serialization failure leads to the value type "unknown"
            if (token == null)
            {
                // The object has no "type" key at all.
                return typeof(UnknownDeviceDto);
            }

            try
            {
                // A value the enum can't hold throws and is caught below, and an enum member not
                // listed in the switch falls through to UnknownDeviceDto.
                var type = token.ToObject(typeof(NetworkInterfaceDeviceType));
                if (type is NetworkInterfaceDeviceType interfaceDeviceType)
                {
                    switch (interfaceDeviceType)
                    {
                        case NetworkInterfaceDeviceType.Wired:
                            return typeof(WiredDeviceDto);
                        case NetworkInterfaceDeviceType.SwitchPort:
                            return typeof(SwitchPortDeviceDto);
                        case NetworkInterfaceDeviceType.Bridge:
                            return typeof(BridgeDeviceDto);
                        case NetworkInterfaceDeviceType.Wlan:
                            return typeof(WlanDeviceDto);
                    }
                }

                return typeof(UnknownDeviceDto);
            }
            catch (Exception e) when (e is JsonSerializationException || e is ArgumentException)
            {
                return typeof(UnknownDeviceDto);
            }
        }
    }
}
