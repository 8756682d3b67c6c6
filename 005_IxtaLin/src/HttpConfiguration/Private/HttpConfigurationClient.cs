/*
 * Reads and writes a device's web server TLS configuration through a web service caller,
 * converting between ConfigurationInfo and the wire Configuration with Convert.
 */
namespace IxtaLin.HttpConfiguration.Private
{
	using System.Threading;
	using System.Threading.Tasks;

	using IxtaLin.Common.WebServices;

	internal class HttpConfigurationClient : IHttpConfigurationClient
	{
		private readonly IBranenorWebServiceCaller<WebServerConfigurationPort> webServerConfigurationPort;

		public HttpConfigurationClient(
			IBranenorWebServiceCaller<WebServerConfigurationPort> webServerConfigurationPort)
		{
			this.webServerConfigurationPort = webServerConfigurationPort;
		}

		public async Task SetWebserverTlsConfigurationAsync(
			ConfigurationInfo configurationInfo,
			BranenorDevice device,
			CancellationToken ct)
		{
			// The conversion runs inside the delegate handed to CallAsync, not before that call.
			await this.webServerConfigurationPort.CallAsync(
				m => m.SetWebServerTlsConfiguration(Convert.ToConfiguration(configurationInfo)),
				device,
				ct);
		}

		public async Task<ConfigurationInfo> GetWebserverTlsConfigurationOrNullAsync(BranenorDevice device, CancellationToken ct)
		{
			// Always asks for the set named "WebServer", the same name the wire Configuration uses
			// by default.
			var configuration = await this.webServerConfigurationPort.CallAsync(
				m => m.GetWebServerTlsConfiguration("WebServer"),
				device,
				ct);

			// A null reply becomes null, so Convert never sees it.
			return configuration == null ? null : Convert.ToConfiguration(configuration);
		}

		public async Task<ConfigurationInfo> GetWebserverTlsConfigurationOrNullAsync(BranenorDevice device, string certSet, CancellationToken ct)
		{
			var configuration = await this.webServerConfigurationPort.CallAsync(
				m => m.GetWebServerTlsConfiguration(certSet ?? "WebServer"),
				device,
				ct);

			return configuration == null ? null : Convert.ToConfiguration(configuration);
		}
	}
}
