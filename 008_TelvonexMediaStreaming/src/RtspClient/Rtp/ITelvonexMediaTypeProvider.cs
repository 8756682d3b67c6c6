/*
 * Supplies a media type, with a settable frame rate and FourCC and a way to pass in the video
 * resolution.
 */
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

namespace Telvonex.MediaStreaming.RtspClient.Rtp;

internal interface ITelvonexMediaTypeProvider
{
    TelvonexMediaType MediaType { get; }
    double? FrameRate { get; set; }
    FourCC FourCC { get; set; }

    void ProvideVideoResolution(Resolution resolution);
}
