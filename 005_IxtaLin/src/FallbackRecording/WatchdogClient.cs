using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.FallbackRecording
{
    /// <summary>
    /// Watchdog pings are sent periodically as a heartbeat signal to the fallback ACAP.
    /// </summary>
    internal class WatchdogClient : IWatchdogClient
    {
        public WatchdogClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Ping the fallback ACAP with a given watchdog interval which is used to determine if we are connected.
        /// </summary>
        public async Task PingAsync(BranenorDevice device, int timeout, CancellationToken ct)
        {
            // The timeout is formatted in the invariant culture so the digits are sent the same
            // way on any machine.
            var parameters = new NameValueCollection {{"timeout", timeout.ToString(CultureInfo.InvariantCulture)}};
            // Goes to the fallback ACAP's own path under /local rather than the telvonex-cgi tree.
            var response = await this.cgiClient.PostStringAsync(device, "/local/ralnono_watchdog/ping.cgi", parameters, ct, null, true);
            ThrowIfError(response, device);
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so a null reply, trailing whitespace or a
        /// newline all count as failure.
        /// </summary>
        private static void ThrowIfError(string response, BranenorDevice device)
        {
            // We should get "Success" as response from the successfull ping call.
            if (response != "Success")
                throw new BranenorException($"Failed to ping fallback ACAP on {device}");
        }

        private readonly ICgiClient cgiClient;
    }
}
