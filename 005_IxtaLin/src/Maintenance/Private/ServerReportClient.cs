/*
 * Requests a server report from a device through an admin CGI path and returns its text. The
 * download uses a server-report-specific timeout. An empty or whitespace-only reply is logged as a
 * warning and turned into BranenorProtocolException rather than returned.
 */
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.Maintenance.Private
{
    /// <summary>
    ///     Implementation of <see cref="IServerReportClient" />.
    /// </summary>
    internal class ServerReportClient : IServerReportClient
    {
        #region Constructors

        public ServerReportClient(ICgiClient cgiClient)
        {
            Parameter.RequiresNotNull(cgiClient, nameof(cgiClient));

            this.cgiClient = cgiClient;
        }

        #endregion

        #region IServerReportClient Members

        public Task<string> GenerateServerReportAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(device, nameof(device));

            NameValueCollection parameters = new NameValueCollection();
            // This call uses HttpTimeoutConfiguration.HttpServerReportTimeout, and Then chains
            // ParseResult onto the downloaded text.
            return
                this.cgiClient.GetStringAsync(device, CgiPath, parameters, ct, HttpTimeoutConfiguration.HttpServerReportTimeout)
                    .Then(result => ParseResult(device, result));
        }

        #endregion

        #region Methods

        private static string ParseResult(BranenorDevice device, string result)
        {
            // Null, empty and whitespace-only replies all fail here, and the device is included in
            // the log entry. Any other text is returned unchanged.
            if ( string.IsNullOrWhiteSpace(result) )
            {
                Log.Warn("Failed to create server report. Empty server report from camera. {0}", device);
                throw new BranenorProtocolException("Failed server report");
            }

            return result;
        }

        #endregion

        #region Fields

        private const string CgiPath = "telvonex-cgi/admin/serverreport.cgi";

        private readonly ICgiClient cgiClient;

        #endregion
    }
}
