/*
 * Reads and writes the NVR's DNS settings through the network IP-configuration CGIs. The getter
 * forwards the reply to DnsResponseParser. The setter turns a SetDnsConfiguration into query
 * parameters, sends them, and treats any nonzero general-response code as failure. Both accept an
 * optional per-call timeout that is passed through to the CGI client.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;
using IxtaLin.Common.Xml;
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Dns.Private
{
    internal class DnsClient : IDnsClient
    {
        private readonly ICgiClient cgiClient;

        public DnsClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<DnsConfiguration> GetDnsConfigurationAsync(BranenorDevice device, CancellationToken ct, TimeSpan? callTimeout = default)
        {
            Parameter.RequiresNotNull(device);

            Log.Debug($"Retrieving DNS configuration for NVR: {device}.");

            var response = await this.cgiClient
                .GetStringAsync(device, DnsConstants.GetDnsConfigurationCgiPath, new NameValueCollection { }, ct, callTimeout);

            return DnsResponseParser.ParseGetDnsConfigurationResponse(response);
        }

        public async Task SetDnsConfigurationAsync(BranenorDevice device, SetDnsConfiguration configuration, CancellationToken ct, TimeSpan? callTimeout = default)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(configuration);

            Log.Debug($"Setting DNS configuration for NVR: {device}.");

            var parameters = CreateSetDnsParameters(configuration);
            var response = await this.cgiClient
                .GetStringAsync(device, DnsConstants.SetDnsConfigurationCgiPath, parameters, ct, callTimeout);

            // Zero means success; any other code becomes a BranenorException carrying it.
            var errorCode = ResponseParser.ParseGeneralResponse(response);
            if(errorCode == 0) return;
            // The thrown message carries only the numeric code, not the raw response.
            throw new BranenorException($"NVR returned error code: {errorCode}");
        }

        private static NameValueCollection CreateSetDnsParameters(SetDnsConfiguration setDnsConfiguration)
        {
            var result = new NameValueCollection();

            if (!string.IsNullOrWhiteSpace(setDnsConfiguration.HostName))
                result.Add(DnsConstants.HostNameNameLower, setDnsConfiguration.HostName);

            if (!string.IsNullOrWhiteSpace(setDnsConfiguration.FirstServerAddress))
                result.Add(DnsConstants.FirstServerAddressNameLower, setDnsConfiguration.FirstServerAddress);

            if (!string.IsNullOrWhiteSpace(setDnsConfiguration.SecondServerAddress))
                result.Add(DnsConstants.SecondServerAddressNameLower, setDnsConfiguration.SecondServerAddress);

            return result;
        }
    }
}
