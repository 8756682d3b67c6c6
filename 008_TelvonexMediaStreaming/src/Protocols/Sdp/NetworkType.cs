/*
 * SDP network types; Internet is the only member defined.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp;

internal enum NetworkType
{
    Internet
}
