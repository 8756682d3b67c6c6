/*
 * Maps raw web service DNS replies into the public result types. Replies with a blank serial
 * number are rejected, and address strings become IPAddress values or null.
 */
using System.Net;

namespace Telvonex.Web.DynamicDns.Private
{
    internal static class DynamicDnsConverter
    {
        public static DnsRegisterResult ConvertToDnsRegisterResult(WebService.DnsRegisterResult result)
        {
            // The check is made here so that a bad server reply surfaces as a protocol exception,
            // before the public constructor runs its own serial check.
            if (string.IsNullOrWhiteSpace(result.SerialNumber))
            {
                throw new TelvonexWebProtocolException("Serial cannot not be null or whitespace when creating a DnsRegisterResult");
            }
            
            return new DnsRegisterResult(result.SerialNumber, result.ErrorCode);
        }
        
        public static DnsResolveResult ConvertToDnsResolveResult(WebService.DnsResolveResult result)
        {
            if (string.IsNullOrWhiteSpace(result.SerialNumber))
            {
                throw new TelvonexWebProtocolException("Serial cannot not be null or whitespace when creating a DnsResolveResult");
            }

            return new DnsResolveResult(result.SerialNumber, result.HostName, GetIpAddressOrNull(result.LocalIp),
                                        result.LocalPort, GetIpAddressOrNull(result.ExternalIp), result.ExternalPort, result.ErrorCode);
        }

        private static IPAddress GetIpAddressOrNull(string address)
        {
            IPAddress result;
            // A missing or malformed address yields null instead of throwing. The matching port is
            // passed through unchanged, so a port can appear beside a null address.
            if (!IPAddress.TryParse(address ?? string.Empty, out result))
            {
                return null;
            }

            return result;
        }
    }
}
