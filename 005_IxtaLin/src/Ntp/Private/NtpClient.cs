/*
 * Reads and writes a device's NTP client settings through the JSON CGI client. Every operation is
 * posted to one CGI path at one API version with the super-user flag set. Each call passes its
 * result through ThrowIfError before using it, so an error reply never reaches the mapping code.
 * Reading converts the internal Client record to NtpClientInfo, turning the server-source string
 * into the enum. Writing turns the enum back into its string and sends it along with the static
 * server list. The two string mappers and NtpApi's constants must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.Ntp.Private
{
	internal class NtpClient : INtpClient
	{
		private readonly IJsonCgiClient jsonCgiClient;

		public NtpClient(IJsonCgiClient jsonCgiClient)
		{
			this.jsonCgiClient = jsonCgiClient;
		}

		public async Task<NtpClientInfo> GetNtpInfoAsync(BranenorDevice device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			// This overload takes no request object. The reply's Data is deserialized as a
			// GetNtpInfoResponse.
			var result = await this.jsonCgiClient.PostOperationAsync<GetNtpInfoResponse>(
				device,
				NtpApi.CgiPath,
				NtpApi.ApiVersion,
				NtpApi.GetNtpInfo,
				ct,
				useSuperUser: true).ConfigureAwait(false);
			// This must run before ToNtpClientInfo, so an error reply throws instead of being
			// mapped.
			ThrowIfError(result);
			return ToNtpClientInfo(result.Data);
		}

		public async Task SetNtpClientConfigurationAsync(BranenorDevice device, bool enabled, NtpServersSource serversSource, IReadOnlyList<string> staticServers, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			// The list must be non-null even when the source is DHCP. In that case pass an empty
			// list, which is still sent as the staticServers value.
			Parameter.RequiresNotNull(staticServers);

			// The response type is object because nothing in the reply is read; only its error
			// part is checked.
			var result = await this.jsonCgiClient.PostOperationAsync<SetNtpClientConfigurationRequest, object>(
				device,
				NtpApi.CgiPath,
				NtpApi.ApiVersion,
				NtpApi.SetNtpClientConfiguration,
				new SetNtpClientConfigurationRequest(enabled, ToString(serversSource), staticServers),
				ct,
				useSuperUser: true).ConfigureAwait(false);
			ThrowIfError(result);
		}

		private static string ToString(NtpServersSource serversSource)
		{
			switch (serversSource)
			{
				case NtpServersSource.Static:
					return NtpApi.ServersSourceStatic;

				case NtpServersSource.Dhcp:
					return NtpApi.ServersSourceDhcp;
			}

			// Reached only for values outside the two named members, such as (NtpServersSource)5
			// cast from an integer.
			throw Asserter.FailException("Invalid serversSource: {0}", serversSource);
		}

		/// <summary>
		/// Copies each field one to one except ServersSource, which goes through ToNtpServersSource
		/// and can throw. That means an unrecognised source string fails the whole read.
		/// </summary>
		private static NtpClientInfo ToNtpClientInfo(GetNtpInfoResponse response)
		{
			var client = response.Client;

			return new NtpClientInfo(
				client.Enabled,
				ToNtpServersSource(client.ServersSource),
				client.MaxSupportedStaticServers,
				client.StaticServers,
				client.AdvertisedServers,
				client.Synced,
				client.TimeToNextSync,
				client.TimeOffset);
		}

		/// <summary>
		/// Unknown strings from the device, including null, raise BranenorException instead of falling
		/// back to a default.
		/// </summary>
		private static NtpServersSource ToNtpServersSource(string clientServersSource)
		{
			switch (clientServersSource)
			{
				case NtpApi.ServersSourceStatic:
					return NtpServersSource.Static;

				case NtpApi.ServersSourceDhcp:
					return NtpServersSource.Dhcp;
			}

			throw new BranenorException(Txt.I($"Invalid serverSource: {clientServersSource}"));
		}

		/// <summary>
		/// Request and parameter errors raise BranenorProtocolException. InternalError and unknown
		/// codes raise BranenorException. Casting an unknown code to the enum does not fail.
		/// </summary>
		private static void ThrowIfError<T>(JsonCgiResult<T> result)
		{
			if (result.HasError)
			{
				NtpErrorCode errorCode = (NtpErrorCode)result.Error.Code;

				switch (errorCode)
				{
					case NtpErrorCode.InvalidRequest:
					case NtpErrorCode.RequestBodyTooLarge:
					case NtpErrorCode.InvalidJsonData:
					case NtpErrorCode.MethodDoesNotExist:
					case NtpErrorCode.TheSpecifiedVersionIsNotSupported:
					case NtpErrorCode.AuthorizationFailed:
					case NtpErrorCode.MissingParameters:
					case NtpErrorCode.InvalidParameters:
					{
						// The message includes the error text sent by the device; see
						// GetExceptionMessage.
						throw new BranenorProtocolException(GetExceptionMessage(result.Error, errorCode));
					}

					case NtpErrorCode.InternalError:
					default:
					{
						throw new BranenorException(GetExceptionMessage(result.Error, errorCode));
					}
				}
			}
		}

		private static string GetExceptionMessage(JsonCgiError error, NtpErrorCode errorCode)
		{
			// The invariant culture keeps the message format independent of the current thread's
			// culture.
			return string.Format(
				CultureInfo.InvariantCulture,
				"Failed to perform operation due to error: {0}, code: {1}, message {2}",
				errorCode.ToString(),
				errorCode,
				error.Message);
		}
	}
}
