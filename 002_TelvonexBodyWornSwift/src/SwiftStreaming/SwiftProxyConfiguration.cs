/*
 * Immutable snapshot of proxy settings: type, host, port, whether local addresses bypass the
 * proxy, and an exceptions string. Every value is set once in the constructor, because the setters
 * are private.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    public class SwiftProxyConfiguration
    {
        public SwiftProxyConfiguration(SwiftProxyType proxyType, string address, int port, bool bypassLocalAddresses, string exceptions)
        {
            ProxyType = proxyType;
            Address = address;
            Port = port;
            BypassLocalAddresses = bypassLocalAddresses;
            Exceptions = exceptions;
        }

        public SwiftProxyType ProxyType { get; private set; }
        public string Address { get; private set; }
        public int Port { get; private set; }
        public bool BypassLocalAddresses { get; private set; }
        public string Exceptions { get; private set; }
    }
}
