/*
 * Reads and toggles IPv6 on an NVR through CGI requests sent by the injected ICgiClient. Reading
 * calls the get-config path with no parameters and a timeout, then lets Ipv6ResponseParser build
 * an NvrGetIpv6AddressResponse. Enabling and disabling call the same set-config path and differ
 * only in the parameter collection they take from Ipv6Constants. Each method checks the device
 * first and logs at debug level before its request.
 */
namespace IxtaLin.Nvr.Ipv6.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Cgi;
    using static Telvonex.Core.Contracts.Parameter;
    using static Telvonex.Core.Logging.Log;

    internal class Ipv6Client : IIpv6Client
    {
        private static readonly TimeSpan DefaultIpv6CallTimeout = TimeSpan.FromSeconds(5);

        private readonly ICgiClient cgiClient;

        public Ipv6Client(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<NvrGetIpv6AddressResponse> GetIpv6InfoAsync(
            BranenorDevice device,
            CancellationToken ct,
            TimeSpan? callTimeout = null)
        {
            RequiresNotNull(device);

            Debug($"Retrieving IPv6 address for NVR: {device}.");

            // A null callTimeout means the five-second default, so callers only pass a value to
            // wait longer or shorter.
            var timeout = callTimeout ?? DefaultIpv6CallTimeout;

            var response = await this.cgiClient.GetStringAsync(
                               device,
                               Ipv6Constants.GetIpv6AddressCgiPath,
                               new NameValueCollection(),
                               ct,
                               timeout);

            return Ipv6ResponseParser.ParseGetIpv6AddressResponse(response);
        }

        public async Task<bool> EnableIpv6Async(BranenorDevice device, CancellationToken ct)
        {
            RequiresNotNull(device);

            Debug($"Enabling IPv6 on NVR: {device}.");
            // No timeout argument is passed here, unlike the read path, so the request uses
            // whatever ICgiClient applies when none is given.
            var response = await this.cgiClient.GetStringAsync(
                               device,
                               Ipv6Constants.SetIpv6CgiPath,
                               Ipv6Constants.GetEnableIpv6Parameters,
                               ct);

            // True only when the NVR's general result code is 0; any other code gives false rather
            // than an exception.
            return Ipv6ResponseParser.ParseToggleIpv6AddressResponse(response);
        }

        public async Task<bool> DisableIpv6Async(BranenorDevice device, CancellationToken ct)
        {
            RequiresNotNull(device);

            Debug($"Disabling IPv6 on NVR: {device}.");
            var response = await this.cgiClient.GetStringAsync(
                               device,
                               Ipv6Constants.SetIpv6CgiPath,
                               Ipv6Constants.GetDisableIpv6Parameters,
                               ct);

            return Ipv6ResponseParser.ParseToggleIpv6AddressResponse(response);
        }
    }
}
