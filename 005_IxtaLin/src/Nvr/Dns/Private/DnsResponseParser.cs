/*
 * Parses the IP-configuration reply into a DnsConfiguration, or throws a protocol exception for
 * blank input or for a reply that lacks the GetIpConfigSuccess element.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Common.Xml;

namespace IxtaLin.Nvr.Dns.Private
{
    internal static class DnsResponseParser
    {
        public static DnsConfiguration ParseGetDnsConfigurationResponse(string response)
        {
            Parameter.RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
                throw new BranenorProtocolException($"Empty response received");

            var root = ResponseParser.GetDocumentRoot(response);
            // When the success element is absent, the error code is extracted from the reply and
            // put into the exception message.
            if (!ResponseParser.IsNodePresent(root, DnsConstants.GetIpConfigSuccessElementName))
            {
                var errorCode = ResponseParser.TryParseErrorResponse(root);
                throw new BranenorProtocolException($"Failed to get dns configuration: {errorCode}");
            }

            // Each value is read by element name from a newly parsed root of the same response.
            var hostname = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), DnsConstants.HostNameName);
            var firstServerAddress = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), DnsConstants.FirstServerAddressName);
            var secondServerAddress = ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), DnsConstants.SecondServerAddressName);

            return new DnsConfiguration(hostname, firstServerAddress, secondServerAddress);
        }
    }
}
