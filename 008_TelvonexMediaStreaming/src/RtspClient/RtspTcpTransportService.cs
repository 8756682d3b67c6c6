/*
 * Produces a factory for TCP data channels to an RTSP source. The local source address is resolved
 * once, and each call of the returned delegate then opens a new TCP connection from that address
 * to the description URI's host and port, wrapped with the keep-connection timeout.
 */
namespace Telvonex.MediaStreaming.RtspClient
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Contracts;
	using Telvonex.MediaStreaming.DataStreaming;

	internal class RtspTcpTransportService : IRtspTcpTransportService
	{
		private readonly ITcpClientService tcpClientService;
		private readonly ISourceAddressResolver sourceAddressResolver;

		public RtspTcpTransportService(ITcpClientService tcpClientService, ISourceAddressResolver sourceAddressResolver)
		{
			this.tcpClientService = tcpClientService;
			this.sourceAddressResolver = sourceAddressResolver;
		}

		public async Task<GetExtendedDataChannelAsync> GetTcpDataChannelProviderAsync(
			RtspSessionConfiguration sessionConfiguration,
			RtspTransportConfiguration transportConfiguration,
			CancellationToken ct)
		{
			// Non-TCP configurations fail this precondition.
			Parameter.Requires(transportConfiguration.Transport == RtspTransport.Tcp);

			// Resolved before returning, so every channel the delegate opens reuses this address.
			var sourceIpAddress = await this.sourceAddressResolver.GetSourceAddressAsync(
				sessionConfiguration.DescriptionUri.Host,
				sessionConfiguration.InterfaceId,
				ct);

			return async (token) =>
			{
				// Cancelled by the delegate's own token, not ct.
				var outputChannel = await this.tcpClientService.ConnectTcpChannelAsync(
					sessionConfiguration.DescriptionUri.Host, 
					transportConfiguration.TcpPort,
					sourceIpAddress,
					token);

				return new TimeoutDataChannel(outputChannel, transportConfiguration.KeepConnectionTimeout);
			};
		}
	}
}
