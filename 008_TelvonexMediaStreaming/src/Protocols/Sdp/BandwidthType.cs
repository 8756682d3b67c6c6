/*
 * Bandwidth modifier types that an SDP bandwidth line may name.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp;

internal enum BandwidthType
{
    CT,
    AS
}
