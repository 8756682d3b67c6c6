using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Telvonex.Remoting.Common.Serialization.Private.Json;

/// <summary>
/// Dates travel as round-trip ISO 8601 text ("o"), so the kind (UTC, local) survives the call.
/// </summary>
internal class DateTimeJsonConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TryGetDateTime(out var value))
        {
            return value;
        }

        return DateTime.Parse(reader.GetString()!, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString("o", CultureInfo.InvariantCulture));
    }
}
