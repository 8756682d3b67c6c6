/*
 * Fetches an NVR's IPv4 configuration with a single CGI GET and turns the reply into an
 * Ipv4Configuration. The request goes through the injected ICgiClient with an empty parameter
 * collection, and the raw reply is handed to Ipv4ResponseParser. No state is kept between calls
 * beyond the client.
 */
namespace IxtaLin.Nvr.Ipv4.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Cgi;
    using static Telvonex.Core.Contracts.Parameter;
    using static Telvonex.Core.Logging.Log;

    internal class Ipv4Client : IIpv4Client
    {
        private static readonly TimeSpan DefaultIpv6CallTimeout = TimeSpan.FromSeconds(5);

        private readonly ICgiClient cgiClient;

        public Ipv4Client(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<Ipv4Configuration> GetIpv4ConfigurationAsync(
            BranenorDevice device,
            CancellationToken ct,
            TimeSpan? callTimeout = null)
        {
            RequiresNotNull(device);

            Debug($"Retrieving IPv4 configuration for NVR: {device}.");

            // A null callTimeout falls back to the five-second default, while passing
            // TimeSpan.FromSeconds(10) gives ten seconds.
            var timeout = callTimeout ?? DefaultIpv6CallTimeout;

            var response = await this.cgiClient.GetStringAsync(
                               device,
                               Ipv4Constants.GetIpv4ConfigurationCgiPath,
                               new NameValueCollection(),
                               ct,
                               timeout);

            return Ipv4ResponseParser.ParseGetIpv4ConfigurationResponse(response);
        }
    }
}
