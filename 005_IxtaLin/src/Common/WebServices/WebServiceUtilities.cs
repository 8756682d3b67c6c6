namespace IxtaLin.Common.WebServices
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Sockets;
    using Telvonex.Core.Text;
    using System.ServiceModel;

    internal class WebServiceUtilities : IWebServiceUtilities
    {
        public const int MaxBindingRetries = 3;
        private const string WebServicePath = "branenor/services";

        public EndpointAddress CreateEndpoint(BranenorDevice device)
        {
            // Only the Https modes choose https; every other mode uses http on the device port.
            var builder = new UriBuilder(
                (device.SecurityMode == BranenorSecurityMode.HttpsBasic || device.SecurityMode == BranenorSecurityMode.HttpsDigest) ? "https://" : "http://",
                device.Address,
                device.Port,
                WebServicePath);
            return new EndpointAddress(builder.Uri);
        }

        public static IPEndPoint OnBindIPEndPoint(IPAddress sourceIpAddress, EndPoint remoteEndPoint, int retryCount)
        {
            // After MaxBindingRetries attempts (retryCount 3) the connection is aborted rather
            // than retried again.
            if (retryCount >= MaxBindingRetries)
            {
                throw new BranenorException(Txt.I($"Failed to bind to custom endpoint, aborting connection attempt. Source IP: '{sourceIpAddress}' Remote Endpoint: '{remoteEndPoint}'"));
            }

            return GetBindIPEndPoint(sourceIpAddress, remoteEndPoint);
        }

        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "False positive.")]
        public static IPEndPoint GetBindIPEndPoint(IPAddress sourceIPAddress, EndPoint remoteEndPoint)
        {
            // Port 0 lets the OS pick a free local port; for IPv6 any source address is ignored
            // because an IPv4 one could not bind.
            if (remoteEndPoint.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // If outgoing address type is IPv6 we listen on any free address.
                return new IPEndPoint(IPAddress.IPv6Any, 0);
            }

            // If no source address was provided for this connection we listen on any free address. 
            // Should only be the case when trying to connect to BMA devices without OS authentication.
            return sourceIPAddress == null ? new IPEndPoint(IPAddress.Any, 0) : new IPEndPoint(sourceIPAddress, 0);
        }
    }
}
