/*
 * Media kinds an SDP media line may declare, plus Unknown.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp;

internal enum MediaType
{
    Audio,
    Video,
    Text,
    Application,
    Message,
    Unknown
}
