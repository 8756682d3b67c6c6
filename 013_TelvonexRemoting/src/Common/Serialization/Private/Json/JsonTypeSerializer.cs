/*
 * Converts values to and from JSON text and UTF-8 bytes with one shared set of System.Text.Json
 * options. A null value becomes null text or an empty byte array, and null or empty input reads
 * back as null. Failures are logged and rethrown, except a NotSupportedException on read, which is
 * rewrapped as JsonException. Custom converters write RemoteUri as its plain address string and
 * two-element value tuples as two-item arrays.
 */
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client;

namespace Telvonex.Remoting.Common.Serialization.Private.Json;

[SingleInstance]
internal class JsonTypeSerializer : IJsonTypeSerializer
{
    private readonly JsonSerializerOptions systemTextSerializerOptions;

    public JsonTypeSerializer()
    {
        // Writing omits properties holding their type's default (0, false, null), so readers see
        // them as absent. Numbers may arrive quoted, so "42" reads into an int, and property names
        // match ignoring case.
        systemTextSerializerOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            WriteIndented = false,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            AllowOutOfOrderMetadataProperties = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            Converters = { new RemoteUriConverter(), new ValueTupleConverterFactory(), new DateTimeJsonConverter()},
            AllowTrailingCommas = true,
        };
    }

    public JsonSerializerOptions SerializerOptions => systemTextSerializerOptions;

    public string? SerializeToString(Type type, object? obj)
    {
        try
        {
            if (obj == null)
            {
                return null;
            }

            return SerializeObject(type, obj);
        }
        catch (Exception e)
        {
            Log.Error("Failed to serialize data {0}\n{1}", type, e);
            throw;
        }
    }

    private static readonly byte[] EmptyBytes = Array.Empty<byte>();

    public byte[] SerializeToBytes(Type type, object? obj)
    {
        try
        {
            if (obj == null)
            {
                return EmptyBytes;
            }

            // An exception thrown inside SerializeToString is logged there and again by the
            // handler below.
            var text = SerializeToString(type, obj);
            return Encoding.UTF8.GetBytes(text);
        }
        catch (Exception e)
        {
            Log.Error("Failed to serialize data {0}\n{1}", type, e);
            throw;
        }
    }

    public object? Deserialize(Type type, string serializedValue)
    {
        try
        {
            if (string.IsNullOrEmpty(serializedValue))
            {
                return null;
            }

            return DeserializeObject(type, serializedValue);
        }
        catch (NotSupportedException e)
        {
            throw new JsonException("Failed to deserialize parameter", e);
        }
        catch (Exception e)
        {
            Log.Error("Failed to deserialize data {0}\n{1}\nJson:\n{2}", type, e, serializedValue
            );
            throw;
        }
    }

    public object? Deserialize(Type type, byte[] bytes)
    {
        if (bytes.Length == 0)
        {
            return null;
        }

        var text = Encoding.UTF8.GetString(bytes);
        return Deserialize(type, text);
    }

    private object? DeserializeObject(Type type, string jsonText)
    {
        return JsonSerializer.Deserialize(jsonText, type, systemTextSerializerOptions);
    }

    private string SerializeObject(Type type, object obj)
    {
        return JsonSerializer.Serialize(obj, type, systemTextSerializerOptions);
    }
}

internal class RemoteUriConverter : JsonConverter<RemoteUri>
{
    public override RemoteUri? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // JSON null does not reach this method: the converter leaves HandleNull at its default, so
        // the serializer yields null itself. Any other token must be a string.
        var uriText = reader.GetString()!;
        if (!Uri.TryCreate(uriText, UriKind.RelativeOrAbsolute, out var assertUri))
        {
            throw new JsonException("Failed to parse URI " + uriText);
        }

        return new RemoteUri(assertUri);
    }

    public override void Write(Utf8JsonWriter writer, RemoteUri value, JsonSerializerOptions options)
    {
        // Only the address text is written, so Credential and CustomCertificateValidator are lost
        // on a round trip; Read builds the address without them.
        writer.WriteStringValue(value.OriginalString);
    }
}

internal class ValueTupleConverter<T1, T2> : JsonConverter<ValueTuple<T1, T2>>
{
    public override ValueTuple<T1, T2> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Expects exactly [item1, item2]; for example (1, "a") is read from and written as
        // [1,"a"].
        if (reader.TokenType != JsonTokenType.StartArray || !reader.Read())
        {
            throw new JsonException("Failed to parse tuple");
        }

        var item1 = JsonSerializer.Deserialize<T1>(ref reader, options)!;
        // Deserialize leaves the reader on the last token of the first item, so one Read moves it
        // to the second.
        if (!reader.Read())
        {
            throw new JsonException("Failed to parse tuple");
        }

        var item2 = JsonSerializer.Deserialize<T2>(ref reader, options)!;

        // A third element makes the next token something other than the end of the array, which
        // throws.
        if (!reader.Read() || reader.TokenType != JsonTokenType.EndArray)
        {
            throw new JsonException("Failed to parse tuple");
        }

        return new ValueTuple<T1, T2>(item1, item2);
    }

    public override void Write(Utf8JsonWriter writer, ValueTuple<T1, T2> value, JsonSerializerOptions options)
    {
        writer.WriteStartArray();
        JsonSerializer.Serialize(writer, value.Item1, options);
        JsonSerializer.Serialize(writer, value.Item2, options);
        writer.WriteEndArray();
    }
}

internal class ValueTupleConverterFactory : JsonConverterFactory
{
    /// <summary>
    /// Matches only two-element value tuples; reference tuples keep the default handling.
    /// </summary>
    public override bool CanConvert(Type typeToConvert)
    {
        // Tuple<,> also implements ITuple but has a different generic definition, so only
        // ValueTuple<,> passes.
        return typeToConvert.IsAssignableTo(typeof(ITuple)) && typeToConvert.IsGenericType
            && typeToConvert.GetGenericTypeDefinition() == typeof(ValueTuple<,>);
    }

    public override JsonConverter? CreateConverter(Type typeToConvert, JsonSerializerOptions options)
    {
        var genericTypeArguments = typeToConvert.GenericTypeArguments;
        if (genericTypeArguments.Length == 2)
        {
            // A converter is built per closed tuple type by reflection, e.g.
            // ValueTupleConverter<int, string> for (int, string).
            var converterType = typeof(ValueTupleConverter<,>).MakeGenericType([.. genericTypeArguments]);
            return (JsonConverter)Activator.CreateInstance(converterType)!;
        }

        throw new NotSupportedException("Only tuples with two elements are supported");
    }
}
