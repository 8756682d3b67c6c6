/*
 * Address types an SDP connection line can declare: IPv4 or IPv6.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp;

internal enum AddressType
{
    IP4,
    IP6
}
