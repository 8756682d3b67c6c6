/*
 * Takes delivery of a parsed RTSP response.
 */
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient;

internal interface IRtspResponseReceiver
{
    void ReceiveResponse(RtspResponse response);
}
