/*
 * Turns the XML reply of the IPv4 configuration request into an Ipv4Configuration. If the success
 * node is missing, it throws an exception built from the device's error text. Otherwise it reads
 * six elements and turns two of them into flags.
 */
using IxtaLin.Common.Xml;
using System;

namespace IxtaLin.Nvr.Ipv4.Private
{
    static class Ipv4ResponseParser
    {
        /// <summary>
        /// Parses the reply of the get-IPv4-configuration request. The reply must contain a
        /// GetIpv4ConfigSuccess node, otherwise a BranenorProtocolException carries whatever error
        /// text could be read from it.
        /// </summary>
        public static Ipv4Configuration ParseGetIpv4ConfigurationResponse(string response)
        {
            var result = ResponseParser.GetDocumentRoot(response);
            
            if (!ResponseParser.IsNodePresent(result, "GetIpv4ConfigSuccess"))
            {
                var errorResponse = ResponseParser.TryParseErrorResponse(result);
                
                throw new BranenorProtocolException($"Failed to get ipv4 configuration: {errorResponse}");
            }
            
            // Addresses are kept as the text the device sent, with no parsing into IP types.
            var ipAddress = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), "IpAddress");
            var subnetMask = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), "SubnetMask");
            var defaultRouter = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), "DefaultRouter");
            var ipAddressLinkLocal = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), "IpAddressLinkLocal");
            // Enabled and Dhcp become true only for yes in any letter case, such as YES or Yes.
            // Any other text, such as no or true, gives false.
            var isEnabled = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), "Enabled").Equals("yes", StringComparison.OrdinalIgnoreCase);
            var isDhcp = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), "Dhcp").Equals("yes", StringComparison.OrdinalIgnoreCase);
            
            return new Ipv4Configuration(ipAddress, subnetMask, defaultRouter, ipAddressLinkLocal, isEnabled, isDhcp);
        }
    }
}
