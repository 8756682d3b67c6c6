/*
 * Implements UPnP calls by posting a named method at the fixed API version to the UPnP CGI through
 * the injected JSON CGI client. Each call checks the device for null, awaits the post, and then
 * passes the result to UPnPApi.ThrowIfError before reading Data. Errors therefore surface as
 * exceptions rather than as empty data.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.UPnP.Private
{
	internal class UPnPClient : IUPnPClient
	{
		private readonly IJsonCgiClient jsonCgiClient;

		public UPnPClient(IJsonCgiClient jsonCgiClient)
		{
			this.jsonCgiClient = jsonCgiClient;
		}

		public async Task<UPnPConfiguration> GetUPnPInfoAsync(BranenorDevice device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			JsonCgiResult<UPnPConfiguration> response = await jsonCgiClient.PostOperationAsync<UPnPConfiguration>(device, UPnPApi.CgiPath,
					UPnPApi.ApiVersion, UPnPApi.GetUPnPInfoMethod, ct);
			// Checking for an error before reading Data keeps a failed call from returning default
			// data.
			UPnPApi.ThrowIfError(response);

			return response.Data;
		}

		public async Task SetUPnPConfigurationAsync(BranenorDevice device, UPnPConfiguration configuration, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			// The configuration is sent as the request params and is not null-checked here; the
			// reply body is read as object and discarded.
			JsonCgiResult<object> response = await jsonCgiClient.PostOperationAsync<UPnPConfiguration, object>(device, UPnPApi.CgiPath,
					UPnPApi.ApiVersion, UPnPApi.SetUPnPConfigurationMethod, configuration, ct);

			UPnPApi.ThrowIfError(response);
		}

		public async Task<IReadOnlyList<string>> GetSupportedVersionsAsync(BranenorDevice device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			JsonCgiResult<UPnPSupportedApiVersions> response = await jsonCgiClient.PostOperationAsync<UPnPSupportedApiVersions>(device, UPnPApi.CgiPath,
					UPnPApi.ApiVersion, UPnPApi.GetSupportedVersionsMethod, ct);

			UPnPApi.ThrowIfError(response);

			return response.Data.SupportedApiVersions;
		}
	}
}
