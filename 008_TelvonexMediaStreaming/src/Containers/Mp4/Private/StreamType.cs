/*
 * Stream type values for an MPEG-4 decoder config descriptor: visual 4, audio 5.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal enum StreamType
{
    VisualStream = 4,
    AudioStream = 5
}
