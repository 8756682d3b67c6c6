/*
 * Converts one enum type to and from JSON strings, where each member's text is the name from its
 * JsonStringEnumMemberNameAttribute or else the member's own name. The static constructor builds
 * three lookup tables once per closed generic type. Read picks the case-sensitive or
 * case-insensitive table from the serializer options, and Write looks up the text for a value.
 * Numeric JSON tokens are refused, so only string names round-trip.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Converters.JsonEnum;

/// <summary>
/// Class to handle specific enum serialization/deserialization as string.
/// Serializes the enum based on the <see cref="JsonStringEnumMemberNameAttribute"/> or falls back on the enum name.
/// Deserializes the enum based on the <see cref="JsonStringEnumMemberNameAttribute"/> or falls back on the enum name.
/// Also adheres to <see cref="JsonSerializerOptions.PropertyNameCaseInsensitive"/> when deserializing.
/// </summary>
internal class EnumConverter<TEnum> : JsonConverter<TEnum> where TEnum : struct
{
    [NotNull]
    private static readonly Dictionary<string, TEnum> NameToEnumMapCaseSensitive;
    [NotNull]
    private static readonly Dictionary<string, TEnum> NameToEnumMapCaseInsensitive;
    [NotNull]
    private static readonly Dictionary<TEnum, string> EnumToNameMap;
    
    /// <summary>
    /// Example: a member Active whose attribute gives "active" reads from "active", and with
    /// PropertyNameCaseInsensitive also from "ACTIVE" or "Active", but never from the number 1.
    /// </summary>
    public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch ( reader.TokenType )
        {
            case JsonTokenType.String:
                {
                    var text = reader.GetString();
                    var enumMap = options.PropertyNameCaseInsensitive
                        ? NameToEnumMapCaseInsensitive
                        : NameToEnumMapCaseSensitive;
                    if ( text is not null && enumMap.TryGetValue( text, out var @enum ) )
                    {
                        return @enum;
                    }
                    throw new JsonException( $"Invalid JSON enum value '{text}' for enum type {typeof(TEnum)}. " +
                                             $"Must be either the {nameof( JsonStringEnumMemberNameAttribute )} name or " +
                                             $"if missing attribute the property name. Is case insensitive: {options.PropertyNameCaseInsensitive}" );
                }

            case JsonTokenType.Number:
                throw new JsonException( $"Deserialization does not support enum numbers." );
        }

        throw new JsonException( $"Invalid JSON token type {reader.TokenType} for enum type {typeof( TEnum )}" );
    }

    public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options)
    {
        // Only values that are named members have an entry, so a cast value such as (TEnum)99 or a
        // combination of flags throws KeyNotFoundException.
        var text = EnumToNameMap[value];
        writer.WriteStringValue( text );
    }

    /// <summary>
    /// Index the Enum to a dictionary for dictionary lookup in serialization.
    /// </summary>
    static EnumConverter()
    {
        (NameToEnumMapCaseSensitive, NameToEnumMapCaseInsensitive, EnumToNameMap) = CreateEnumNameMaps();
    }

    private static (Dictionary<string, TEnum>, Dictionary<string, TEnum>, Dictionary<TEnum, string>) CreateEnumNameMaps()
    {
        var type = typeof(TEnum);
        // This runs inside the static constructor, so the exception reaches callers wrapped in a
        // TypeInitializationException the first time the closed type is used.
        if ( !type.IsEnum )
        {
            throw new JsonException( $"Invalid type {type}, expected to be an enum." );
        }

        var names = Enum.GetNames( type );
        var nameToEnumMapCaseSensitive = new Dictionary<string, TEnum>( names.Length, StringComparer.InvariantCulture );
        var nameToEnumMapCaseInsensitive = new Dictionary<string, TEnum>( names.Length, StringComparer.InvariantCultureIgnoreCase );
        var enumToNameMap = new Dictionary<TEnum, string>( names.Length );

        foreach ( var enumName in names )
        {
            var fieldInfo = type.GetField( enumName );
            Asserter.Requires( fieldInfo is not null );

            var attribute = fieldInfo!.GetCustomAttribute<JsonStringEnumMemberNameAttribute>();
            var name = attribute?.Name ?? enumName;

            var @enum = (TEnum) Enum.Parse( type, enumName );

            // Two members sharing one underlying value make enumToNameMap.Add throw. Two members
            // with the same text, or with texts differing only in case for the insensitive table,
            // make the name tables throw. Either way, type initialization fails.
            nameToEnumMapCaseSensitive.Add( name, @enum );
            nameToEnumMapCaseInsensitive.Add( name, @enum );
            enumToNameMap.Add( @enum, name );
        }

        return (nameToEnumMapCaseSensitive, nameToEnumMapCaseInsensitive, enumToNameMap);
    }
}
