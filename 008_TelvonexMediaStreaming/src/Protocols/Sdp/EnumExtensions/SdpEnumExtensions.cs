/*
 * Maps SDP enum values to the tokens written in SDP text, and maps the SDP address type to a
 * socket address family. Each switch throws ArgumentOutOfRangeException, naming the argument and
 * its value, for any value it has no case for.
 */
using System.Net.Sockets;

namespace Telvonex.MediaStreaming.Protocols.Sdp.EnumExtensions
{
    /// <summary>
    /// The SDP text of the SDP enums (the reverse of <see cref="SdpParser"/>).
    /// </summary>
    internal static class SdpEnumExtensions
    {
        /// <summary>
        /// "IN" is the only network type token produced; every other NetworkType value throws.
        /// </summary>
        public static string AsString(this NetworkType networkType) => networkType switch
        {
            NetworkType.Internet => "IN",
            _ => throw new ArgumentOutOfRangeException(nameof(networkType), networkType, null)
        };

        public static string AsString(this AddressType addressType) => addressType switch
        {
            AddressType.IP4 => "IP4",
            AddressType.IP6 => "IP6",
            _ => throw new ArgumentOutOfRangeException(nameof(addressType), addressType, null)
        };

        /// <summary>
        /// IP4 maps to InterNetwork and IP6 to InterNetworkV6, the .NET families for IPv4 and IPv6
        /// sockets and addresses.
        /// </summary>
        public static AddressFamily ToAddressFamily(this AddressType addressType) => addressType switch
        {
            AddressType.IP4 => AddressFamily.InterNetwork,
            AddressType.IP6 => AddressFamily.InterNetworkV6,
            _ => throw new ArgumentOutOfRangeException(nameof(addressType), addressType, null)
        };

        /// <summary>
        /// AS and CT come out as the same two letters, the bandwidth type token that precedes the
        /// colon in a "b=" line.
        /// </summary>
        public static string AsString(this BandwidthType bandwidthType) => bandwidthType switch
        {
            BandwidthType.AS => "AS",
            BandwidthType.CT => "CT",
            _ => throw new ArgumentOutOfRangeException(nameof(bandwidthType), bandwidthType, null)
        };

        /// <summary>
        /// Media types are written in lower case, as the first token of an "m=" line, e.g. "video"
        /// in "m=video ...".
        /// </summary>
        public static string AsString(this MediaType mediaType) => mediaType switch
        {
            MediaType.Video => "video",
            MediaType.Audio => "audio",
            MediaType.Text => "text",
            MediaType.Message => "message",
            MediaType.Application => "application",
            _ => throw new ArgumentOutOfRangeException(nameof(mediaType), mediaType, null)
        };

        /// <summary>
        /// Transport protocols keep the slash of the SDP token: RtpAvp becomes "RTP/AVP" and
        /// RtpSAvp becomes "RTP/SAVP".
        /// </summary>
        public static string AsString(this TransportProtocolType transportProtocolType) => transportProtocolType switch
        {
            TransportProtocolType.Udp => "UDP",
            TransportProtocolType.RtpAvp => "RTP/AVP",
            TransportProtocolType.RtpSAvp => "RTP/SAVP",
            _ => throw new ArgumentOutOfRangeException(nameof(transportProtocolType), transportProtocolType, null)
        };
    }
}
