/*
 * Maps the listed MajorFormat values to display names for text output, and throws
 * ArgumentException for any other value.
 */
using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Since C# doesn't support methods directly on enums, this class groups extension methods on <see
    /// cref="MajorFormat" />.
    /// </summary>
    public static class MajorFormatDescription
    {
        public static string GetDescription(this MajorFormat majorFormat)
        {
            switch (majorFormat)
            {
                case MajorFormat.Video:
                    return "Video";
                case MajorFormat.Audio:
                    return "Audio";
                // Configuration's name marks it obsolete, unlike the other values, whose names
                // match their enum names.
                case MajorFormat.Configuration:
                    return "Configuration (obsolete)";
                case MajorFormat.MediaType:
                    return "MediaType";
                case MajorFormat.StreamInfo:
                    return "StreamInfo";
                case MajorFormat.EndOfStream:
                    return "EndOfStream";
                case MajorFormat.ApplicationData:
                    return "ApplicationData";
                case MajorFormat.Status:
                    return "Status";
                // Unlisted values, including integers cast to the enum, throw instead of falling
                // back to a default name.
                default:
                    throw new ArgumentException("Unknown major format: " + majorFormat.ToString(), nameof(majorFormat));
            }
        }
    }
}
