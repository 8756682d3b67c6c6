/*
 * Parses an RTSP response from its text into a response object.
 */
namespace Telvonex.MediaStreaming.Protocols.Rtsp;

internal interface IRtspResponseReader
{
    RtspResponse Parse(string responseText);
}
