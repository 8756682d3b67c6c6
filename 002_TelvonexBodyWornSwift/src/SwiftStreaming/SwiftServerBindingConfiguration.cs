/*
 * Settable bag of ports, addresses, an encryption flag and serializer quotas. The remoting
 * configuration service fills it once; LocalHttpPort and LocalIPAddress are not set there and keep
 * 0 and null.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    public class SwiftServerBindingConfiguration : ISwiftServerBindingConfiguration
    {
        public int LocalHttpPort { get; set; }
        public int TcpPort { get; set; }
        public int RalnonoApiWebServerPort { get; set; }
        public int LocalProxyHttpPort { get; set; }
        public int SsdpWebServerPort { get; set; }
        public int RalnonoApiMediaPort { get; set; }
        public bool IsMediaEncrypted { get; set; }
        public string LocalIPAddress { get; set; }
        public int MaxArrayLength { get; set; }
        public int MaxDepth { get; set; }
        public int MaxItemsInObjectGraph { get; set; }

        public string PublicIPAddress { get; set; }
        public int PublicHttpsPort { get; set; }
    }
}
