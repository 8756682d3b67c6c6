/*
 * Pairs a runtime Type with a value. The JsonProperty attribute makes Newtonsoft write the value's
 * type name, so the value can be rebuilt as that type.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    internal class DataDto
    {
        public DataDto(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        public Type Type { get; private set; }

        [JsonProperty(TypeNameHandling = TypeNameHandling.All)]
        public object Value { get; private set; }
    }
}
