/*
 * Reads PoE port statuses, and reads or sets the PoE mode of a single NVR port, each through one
 * CGI GET on the injected client. Every method checks the device, builds its query and sends it to
 * a path from PoeConstants. It then hands the raw reply to the injected IPoeResponseParser, which
 * returns the parsed value or throws. The client holds no state beyond those two dependencies.
 */
namespace IxtaLin.Nvr.Poe.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Cgi;
    using static Telvonex.Core.Contracts.Parameter;
    using static Telvonex.Core.Logging.Log;

    internal class PoeClient : IPoeClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IPoeResponseParser poeResponseParser;

        public PoeClient(ICgiClient cgiClient, IPoeResponseParser poeResponseParser)
        {
            this.cgiClient = cgiClient;
            this.poeResponseParser = poeResponseParser;
        }

        public async Task<IEnumerable<PortStatus>> GetPortStatusListAsync(BranenorDevice device, CancellationToken ct)
        {
            RequiresNotNull(device);

            Info($"Retrieving PoE status of the NVR {device} ports");

            // The status list needs no query parameters, so an empty collection is sent.
            var response = await this.cgiClient.GetStringAsync(
                               device,
                               PoeConstants.GetPoePortsStatusCgiString,
                               new NameValueCollection(),
                               ct);

            return this.poeResponseParser.ParseGetPoePortStatusResponse(response);
        }

        public async Task<bool> GetPortModeAsync(BranenorDevice branenorDevice, uint port, CancellationToken ct)
        {
            // Assert
            RequiresNotNull(branenorDevice);

            // Initialize the parameters
            var parameters = new NameValueCollection
                                 {
                                     { PoeConstants.Port, port.ToString(CultureInfo.InvariantCulture) }
                                 };

            // Initialize the request
            var response =
                await this.cgiClient.GetStringAsync(branenorDevice, PoeConstants.GetPortModeCgiPath, parameters, ct);

            return this.poeResponseParser.ParseGetPortModeResponse(response);
        }

        public async Task SetPortModeAsync(BranenorDevice branenorDevice, uint port, bool mode, CancellationToken ct)
        {
            // Assert
            RequiresNotNull(branenorDevice);

            // Initialize the parameters
            var parameters = new NameValueCollection
                                 {
                                     { PoeConstants.Port, port.ToString(CultureInfo.InvariantCulture) },
                                     { PoeConstants.Enabled, mode ? "yes" : "no" }
                                 };

            // Initialize the request
            var response =
                await this.cgiClient.GetStringAsync(branenorDevice, PoeConstants.SetPortModeCgiPath, parameters, ct);

            // Nothing is returned; a reply without GeneralSuccess makes the parser throw, which
            // reaches the caller as a faulted task.
            this.poeResponseParser.VerifySetPortModeResponse(response);
        }
    }
}
