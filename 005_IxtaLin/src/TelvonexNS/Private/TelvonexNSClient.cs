namespace IxtaLin.TelvonexNS.Private
{
    using System.Collections.Specialized;
    using System.Globalization;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Cgi;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Telvonex NamedService client.
    /// </summary>
    internal class TelvonexNSClient : ITelvonexNSClient
    {
        /// <summary>
        /// Success text expected from the naming service CGI; it is compared case-insensitively
        /// after trimming.
        /// </summary>
        private const string OK = "OK";

        private readonly ICgiClient cgiClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelvonexNSClient"/> class.
        /// </summary>
        /// <param name="cgiClient">
        /// The CGI client.
        /// </param>
        public TelvonexNSClient(ICgiClient cgiClient)
        {
            // Unlike the other clients, a null CGI client is not rejected here.
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Registers a device with TelvonexNS.
        /// </summary>
        /// <param name="device">
        /// The device to operate on.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the command.
        /// </param>
        /// <returns>
        /// A task object for managing the operation.
        /// </returns>
        public Task RegisterAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info("Register with TelvonexNS {0}", device);

            // The same CGI is used for both registering and unregistering; only the action value
            // differs.
            NameValueCollection request = new NameValueCollection { { "action", "add" } };

            return this.cgiClient.GetStringAsync(
                        device,
                        "/telvonex-cgi/axisns.cgi",
                        request,
                        ct,
                        HttpTimeoutConfiguration.HttpTelvonexNSTimeout)
                        .Then(ParseResponse);
        }

        /// <summary>
        /// Unregisters a device from TelvonexNS.
        /// </summary>
        /// <param name="device">
        /// The device to operate on.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the command.
        /// </param>
        /// <returns>
        /// A task object for managing the operation.
        /// </returns>
        public Task UnregisterAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info("Unregister from TelvonexNS {0}", device);

            NameValueCollection request = new NameValueCollection { { "action", "remove" } };

            return this.cgiClient.GetStringAsync(
                        device,
                        "/telvonex-cgi/axisns.cgi",
                        request,
                        ct,
                        HttpTimeoutConfiguration.HttpTelvonexNSTimeout)
                        .Then(ParseResponse);
        }

        /// <summary>
        /// Parses the response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <exception cref="BranenorProtocolException">Exception if response not OK.</exception>
        private static void ParseResponse(string response)
        {
            // Surrounding whitespace is ignored, so "ok\n" counts as success; a null response
            // throws a null reference exception.
            if (!string.Equals(response.Trim(), OK, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                    "Error when register/unregister device with TelvonexNS: {0}", response));
            }
        }
    }
}
