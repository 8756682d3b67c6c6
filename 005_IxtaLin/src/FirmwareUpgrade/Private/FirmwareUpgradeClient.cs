/*
 * Uploads a firmware image to a device through the CGI client and returns the response parser's
 * verdict as a bool. The public entry points differ only in which parameter collection they ask
 * the builder for, normal or factory default, and all of them funnel into one private method. That
 * method checks its arguments, streams the firmware to the firmware upgrade CGI path and hands the
 * raw reply to the parser. Each run is logged before and after the upload, and the second log line
 * is not written when the upload throws.
 */
namespace IxtaLin.FirmwareUpgrade.Private
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Contracts;
	using Telvonex.Core.Logging;
	using Telvonex.Core.Logging.Private;
	using IxtaLin.Cgi;
	using IxtaLin.Common.Net;

	internal class FirmwareUpgradeClient : IFirmwareUpgradeClient
	{
		private readonly ICgiClient cgiClient;
		private readonly IParameterBuilder parameterBuilder;
		private readonly IResponseParser responseParser;

		public FirmwareUpgradeClient(
			ICgiClient cgiClient,
			IParameterBuilder parameterBuilder,
			IResponseParser responseParser)
		{
			this.cgiClient = cgiClient;
			this.parameterBuilder = parameterBuilder;
			this.responseParser = responseParser;
		}

		public async Task<bool> StartFirmwareUpgradeAsync(
			BranenorDevice device,
			Stream firmware,
			Action<UploadProgress> uploadProgressAction,
			CancellationToken ct,
			TimeSpan? timeout = null)
		{

			var parameters = parameterBuilder.BuildNormalFirmwareUpgradeParameters();

			Log.Info("Starting firmware upgrade on: {0} ...", device);

			var result = await StartFirmwareUpgradeInternalAsync(device, firmware, uploadProgressAction, ct, timeout, parameters);

			Log.Info("Finished firmware upgrade on: {0}", device);

			return result;
		}

		public Task<bool> StartFirmwareUpgradeAsync(BranenorDevice device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null)
		{
			// Passes a callback that ignores every progress report, so the internal path always
			// receives a non-null action.
			return this.StartFirmwareUpgradeAsync(device, firmware, progress => { }, ct, timeout);
		}
		
		public async Task<bool> StartFirmwareUpgradeWithFactoryDefaultAsync(
			BranenorDevice device,
			Stream firmware,
			CancellationToken ct,
			TimeSpan? timeout = null)
		{
			var parameters = parameterBuilder.BuildFactoryDefaultFirmwareUpgradeParameters();
			Log.Info("Starting firmware upgrade with factory reset on: {0} ...", device);

			var result = await StartFirmwareUpgradeInternalAsync(device, firmware, progress => { }, ct, timeout, parameters);

			Log.Info("Finished firmware upgrade with factory reset on: {0}", device);
			return result;
		}

		private async Task<bool> StartFirmwareUpgradeInternalAsync(
			BranenorDevice device,
			Stream firmware,
			Action<UploadProgress> uploadProgressAction,
			CancellationToken ct,
			TimeSpan? timeout,
			System.Collections.Specialized.NameValueCollection parameters)
		{
			// These checks run after the parameters were built and the start was logged, so a null
			// device or stream is rejected only once those steps are done.
			Parameter.RequiresNotNull(device, nameof(device));
			Parameter.RequiresNotNull(firmware, nameof(firmware));

			// A null timeout falls back to HttpTimeoutConfiguration.HttpFirmwareUpgradeTimeout,
			// while any explicit value replaces it entirely.
			var result = await cgiClient.UploadStreamAsync(
				device,
				"/telvonex-cgi/admin/firmwareupgrade.cgi",
				firmware,
				parameters,
				uploadProgressAction,
				ct,
				timeout ?? HttpTimeoutConfiguration.HttpFirmwareUpgradeTimeout);

			// The returned bool comes entirely from the parser's reading of the upload reply.
			return responseParser.ParseFirmwareUpgradeResponse(result);
		}
	}
}
