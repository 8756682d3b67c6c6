/*
 * Turns NVR IPv6 replies into results: the read reply becomes a status plus an address, and a set
 * reply becomes a success flag from the general result code.
 */
namespace IxtaLin.Nvr.Ipv6.Private
{
    using IxtaLin.Common.Xml;
    using static Telvonex.Core.Logging.Log;

    internal static class Ipv6ResponseParser
    {
        public static NvrGetIpv6AddressResponse ParseGetIpv6AddressResponse(string response)
        {
            var xmlResponse = ResponseParser.GetDocumentRoot(response);
            NvrIpv6Status nvrIpv6Status;
            string ipv6Address;
            // Only the two element lookups sit inside the try, so a BranenorProtocolException from
            // either one is logged at info level and yields Unknown with an empty address; errors
            // from GetDocumentRoot above still propagate.
            try
            {
                // The comparison is exact and case-sensitive: "yes" gives Enabled, while "Yes" or
                // any other text gives Disabled.
                nvrIpv6Status = ResponseParser.GetElementValueAsString(xmlResponse, Ipv6Constants.LinkLocalIpv6EnabledElement) == Ipv6Constants.Yes
                                   ? NvrIpv6Status.Enabled
                                   : NvrIpv6Status.Disabled;
                ipv6Address = ResponseParser.GetElementValueAsString(xmlResponse,
                                   Ipv6Constants.LinkLocalIpv6AddressElement);
            }
            catch (BranenorProtocolException e)
            {
                Info($"It is likely that IPv6 is not supported on device. {e}");
                nvrIpv6Status = NvrIpv6Status.Unknown;
                ipv6Address = string.Empty;
            }

            return new NvrGetIpv6AddressResponse(nvrIpv6Status, ipv6Address);
        }

        public static bool ParseToggleIpv6AddressResponse(string response)
        {
            var generalResult = ResponseParser.ParseGeneralResponse(response);
            return (generalResult == 0);
        }
    }
}
