using System;
using System.Net;
using System.Net.Sockets;

namespace IxtaLin.Common.Net.Private
{
    /// <summary>
    /// WebClient that applies keep-alive per host and, for link-local hosts, binds the outgoing
    /// connection to a chosen local address.
    /// </summary>
    internal class MultiInterfaceWebClient : WebClient
    {
        private readonly IHttpKeepAliveConfiguration httpKeepAliveConfiguration;
        private readonly IPAddress sourceIpAddress;

        public MultiInterfaceWebClient(IHttpKeepAliveConfiguration httpKeepAliveConfiguration,
                                       IPAddress sourceIpAddress)
        {
            this.httpKeepAliveConfiguration = httpKeepAliveConfiguration;
            this.sourceIpAddress = sourceIpAddress;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = (HttpWebRequest)base.GetWebRequest(address);
            request.KeepAlive = httpKeepAliveConfiguration.UseKeepAlive(address.Host);

            // The bind delegate and lease timeout are set only for link-local hosts; other hosts
            // use the system's default routing.
            if (LinkLocalHelper.IsLinkLocal(address.Host))
            {
                // The delegate is set on the shared service point, so it applies to every request
                // to this host and port.
                request.ServicePoint.ConnectionLeaseTimeout = 0; // Don't keep the connection alive for link local addresses.
                request.ServicePoint.BindIPEndPointDelegate = OnBindIPEndPoint;
            }

            return request;
        }

        private IPEndPoint OnBindIPEndPoint(ServicePoint servicepoint,
                                            IPEndPoint remoteendpoint,
                                            int retrycount)
        {
            // Return IP Any with port 0 if family is ipv6, otherwise the source ip address would be used, which will not work for ipv6.
            if(remoteendpoint.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return new IPEndPoint(IPAddress.IPv6Any, 0);
            }

            // IP Any with port 0 will choose the default gateway. If source ip address is given, use it instead.
            return sourceIpAddress == null ? new IPEndPoint(IPAddress.Any, 0) : new IPEndPoint(sourceIpAddress, 0);
        }
    }
}
