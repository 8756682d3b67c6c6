/*
 * Asks a device, through its CGI client, to ping an address and reports whether it answered.
 * PingAsync checks its arguments, sends an "ip" field and, when given, a "port" field along with
 * the cancellation token and optional timeout, and checks the reply text.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;

namespace IxtaLin.PingTest.Private
{
	internal class PingTestClient : IPingTestClient
	{
		internal const string CgiPath = "/telvonex-cgi/pingtest.cgi";

		internal const string IpAddressParameter = "ip";
		internal const string PortParameter = "port";

		internal const string SuccessResponse = "got response";

		private readonly ICgiClient cgiClient;

		public PingTestClient(ICgiClient cgiClient)
		{
			this.cgiClient = cgiClient;
		}

		public async Task<bool> PingAsync(
			BranenorDevice branenorDevice,
			string ipAddress,
			CancellationToken ct,
			uint? port = null,
			TimeSpan? httpTimeout = null)
		{
			Parameter.RequiresNotNull(branenorDevice);
			Parameter.RequiresNotNullOrWhiteSpace(ipAddress);

			var parameters = new NameValueCollection { { IpAddressParameter, ipAddress } };
			if (port.HasValue)
			{
				// Invariant culture keeps the port as plain digits, e.g. 8080 becomes "8080".
				parameters.Add(PortParameter, port.Value.ToString(CultureInfo.InvariantCulture));
			}

			var response = await cgiClient.GetStringAsync(
				branenorDevice,
				CgiPath,
				parameters,
				ct,
				httpTimeout);

			// A null reply yields false rather than an exception, and the prefix test ignores
			// case, so "Got Response ..." also counts as success.
			return response?.StartsWith(SuccessResponse, StringComparison.OrdinalIgnoreCase) ?? false;
		}
	}
}
