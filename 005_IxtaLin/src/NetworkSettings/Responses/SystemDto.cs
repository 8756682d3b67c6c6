/*
 * System-wide network settings read from JSON. TCP ECN mode, hostname and resolver are required,
 * while device switching and global proxies may be absent.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ecn", Justification = "Spelling is correct.")]
    public class SystemDto
    {
        public SystemDto(
            TcpEncModeType tcpEcnMode,
            DeviceSwitchingDto deviceSwitching,
            HostnameDto hostname,
            ResolverDto resolver,
            GlobalProxiesDto globalProxies)
        {
            TcpEcnMode = tcpEcnMode;
            // An absent or null value is replaced by DeviceSwitchingDto.Missing, so
            // DeviceSwitching is never null; GlobalProxies gets no such fallback and can be null.
            DeviceSwitching = deviceSwitching ?? DeviceSwitchingDto.Missing;
            Hostname = hostname;
            Resolver = resolver;
            GlobalProxies = globalProxies;
        }

        /// <summary>
        /// The JSON key is "TCPECNMode", and the parameter tcpEcnMode still binds to it because
        /// Json.NET compares the names regardless of case.
        /// </summary>
        [JsonProperty("TCPECNMode", Required = Required.Always)]
        public TcpEncModeType TcpEcnMode { get; }

        [JsonProperty] // Not supported on all devices
        public DeviceSwitchingDto DeviceSwitching { get; }

        [JsonProperty(Required = Required.Always)]
        public HostnameDto Hostname { get; }

        [JsonProperty(Required = Required.Always)]
        public ResolverDto Resolver { get; }

        [JsonProperty] // Not supported on all devices
        public GlobalProxiesDto GlobalProxies { get; }
    }
}
