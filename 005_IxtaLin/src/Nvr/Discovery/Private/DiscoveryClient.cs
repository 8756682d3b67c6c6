/*
 * Fetches the list of devices the NVR has discovered by calling the discover CGI with no
 * parameters and handing the raw reply to DiscoveryResponseParser, which builds the device
 * objects.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Discovery.Private
{
    internal class DiscoveryClient : IDiscoveryClient
    {
        private readonly ICgiClient cgiClient;

        public DiscoveryClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// The result is whatever the parser builds, and parse failures come out as exceptions from
        /// the parser because nothing is caught here.
        /// </summary>
        public async Task<IReadOnlyCollection<NvrDiscoveredDevice>> GetDiscoveredDevicesAsync(BranenorDevice device, CancellationToken ct)
        {
            var response = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/system/discover.cgi", new NameValueCollection(), ct);
            return DiscoveryResponseParser.ParseDiscoveryResponse(response);
        }
    }

}
