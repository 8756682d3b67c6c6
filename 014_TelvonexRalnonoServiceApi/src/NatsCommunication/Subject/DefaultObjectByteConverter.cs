/*
 * Converts message payloads to and from UTF-8 JSON, writing camelCase property names, omitting
 * null properties, and matching names case-insensitively when reading.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

internal class DefaultObjectByteConverter : IObjectByteConverter
{
    private static readonly JsonSerializerOptions JsonSerializerOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    };

    public byte[] ToBytes<TIn>(TIn @object)
        where TIn : class, new()
    {
        var str = JsonSerializer.Serialize(@object, JsonSerializerOptions);
        return Encoding.UTF8.GetBytes(str);
    }

    public TOut ToObject<TOut>(byte[] bytes)
        where TOut : class, new()
    {
        // A JSON literal null deserializes to null, which is turned into an exception so callers
        // always get an object.
        return JsonSerializer.Deserialize<TOut>(bytes, JsonSerializerOptions)
               ?? throw new InvalidOperationException("Deserialization yielded no object.");
    }
}
