using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Converters.JsonEnum;

/// <summary>
/// Class to handle general serialization/deserialization of enums as string.
/// Serializes the enum based on the <see cref="JsonStringEnumMemberNameAttribute"/> or falls back on the enum name.
/// Deserializes the enum based on the <see cref="JsonStringEnumMemberNameAttribute"/> or falls back on the enum name.
/// Also adheres to <see cref="JsonSerializerOptions"/> <see cref="JsonSerializerOptions.PropertyNameCaseInsensitive"/>
/// when deserializing.
/// </summary>
internal class TelvonexJsonStringEnumConverter : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert)
        => typeToConvert.IsEnum;

    /// <summary>
    /// Builds one EnumConverter per enum type; its name maps are built once per type.
    /// </summary>
    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
    {
        // Guard for direct calls; the serializer asks only after CanConvert returned true.
        if ( !typeToConvert.IsEnum )
        {
            throw new ArgumentOutOfRangeException( $"Type {typeToConvert} is not an enum" );
        }

        return (JsonConverter) Activator.CreateInstance( typeof(EnumConverter<>).MakeGenericType( typeToConvert ) )!;
    }
}
