/*
 * Turns message objects into UTF-8 JSON bytes and back, using one shared set of serializer
 * options. On write, property names are camelCase and null properties are omitted. On read,
 * property names match regardless of case. Enums are written and read as strings through the
 * custom enum converter factory. ToText renders raw bytes as text for display, with fixed messages
 * in place of null or unconvertible input.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters.JsonEnum;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;

internal class DefaultObjectByteConverter : IObjectByteConverter
{
    public static string ToText(byte[] data)
    {
        if (data is null)
        {
            return "No data";
        }

        try
        {
            return Encoding.UTF8.GetString(data);
        }
        catch (Exception exception)
        {
            return $"Data conversion error: {exception}";
        }
    }

    public byte[] ToBytes<TIn>(TIn @object) where TIn : class, new()
    {
        var text = JsonSerializer.Serialize(@object, JsonSerializerOptions);
        return Encoding.UTF8.GetBytes(text);
    }

    public TOut ToObject<TOut>(byte[] bytes) where TOut : class, new()
    {
        // A JSON literal null deserializes to null, which is rejected here so a returned result is
        // never null.
        var @object = JsonSerializer.Deserialize<TOut>(bytes, JsonSerializerOptions);
        if (@object is null)
        {
            throw new InvalidOperationException("Deserialization yielded no object.");
        }
        return @object;
    }

    private static readonly JsonSerializerOptions JsonSerializerOptions = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        PropertyNameCaseInsensitive = true,
        Converters = { CreateJsonStringEnumConverter() }
    };

    [NotNull]
    private static JsonConverter CreateJsonStringEnumConverter()
    {
        return new TelvonexJsonStringEnumConverter();
    }
}
