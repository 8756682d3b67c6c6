/*
 * Wraps three web service calls for a server identified by serverId: fetching its signal server,
 * setting its device signal channel endpoint with a list of client public fingerprints, and
 * deactivating it. Each public method builds a RequestData with fresh User-Agent and
 * Client-Signature headers. It posts JSON under /1.0/Device/RALNONO/ with the caller's token
 * credentials and the shared HTTP timeout, then awaits the reply. Only GetSignalServerAsync uses
 * the reply, converting it through Converter; the other two ignore their typed reply. Nothing is
 * kept between calls beyond the injected client and user-agent configuration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;


namespace Telvonex.Web.DeviceSignalChannel.Private.Server
{
    internal class ServerSignalChannelService : IServerSignalChannelService
    {
        private readonly IAccwsJsonClient accwsJsonClient;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;


        public ServerSignalChannelService(IAccwsJsonClient accwsJsonClient,
                                          IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.accwsJsonClient = accwsJsonClient;
            this.webUserAgentConfiguration = webUserAgentConfiguration;
        }


        /// <summary>
        /// serverVersion must not be null here, because ServerSignalServerRequest checks it with
        /// Parameter.RequiresNotNull, whereas the set and deactivate calls accept a null version.
        /// </summary>
        public async Task<SignalServerInfo> GetSignalServerAsync(string serverId, string serverVersion, string serverKey,
                                                                 TokenCredentials credentials, CancellationToken ct)
        {
            Log.Info($"Get signal server for {serverId}");

            var requestData = BuildGetSignalServerRequest(serverId, serverVersion, serverKey);

            var response = await accwsJsonClient.PostAsync<ServerSignalServerRequest, ServerSignalServerResponse>(
                requestData, "/1.0/Device/RALNONO/GetSignalServer", credentials, HttpTimeoutConfiguration.HttpTimeout, ct);

            return Converter.ToSignalServerInfo(response);
        }


        public async Task SetDeviceSignalChannelAsync(string serverId, IPEndPoint signalChannelEndpoint,
                                                      IReadOnlyList<string> clientPublicFingerprints,
                                                      string? serverVersion, string? serverKey,
                                                      TokenCredentials credentials, CancellationToken ct)
        {
            Log.Info($"Set signal channel for {serverId}");

            var requestData = BuildSetSignalChannelRequest(serverId, signalChannelEndpoint,
                                                           clientPublicFingerprints, serverVersion, serverKey);

            // The SetSignalChannelResponse returned by the post is not read; the await only lets
            // failures and cancellation reach the caller.
            await accwsJsonClient.PostAsync<SetSignalChannelRequest, SetSignalChannelResponse>(
                requestData, "/1.0/Device/RALNONO/SetDeviceSignalChannel", credentials, HttpTimeoutConfiguration.HttpTimeout, ct);
        }


        public async Task DeactivateServerAsync(string serverId, string? serverVersion, string? serverKey,
                                                TokenCredentials credentials, CancellationToken ct)
        {
            Log.Info($"Deactivate server {serverId}");

            var requestData = BuildDeactivateServerRequest(serverId, serverVersion, serverKey);

            // The typed DeactivateServerResponse is not read; any failure from the post propagates
            // because nothing is caught.
            await accwsJsonClient.PostAsync<DeactivateServerRequest, DeactivateServerResponse>(
                requestData, "/1.0/Device/RALNONO/Deactivate", credentials, HttpTimeoutConfiguration.HttpTimeout, ct);
        }



        private RequestData<ServerSignalServerRequest> BuildGetSignalServerRequest(string serverId,
                                                                                   string serverVersion, string serverKey)
        {
            var headers = BuildRequestHeaders(serverKey);
            return new RequestData<ServerSignalServerRequest>(headers, new ServerSignalServerRequest(serverId, serverVersion));
        }


        private RequestData<SetSignalChannelRequest> BuildSetSignalChannelRequest(string serverId,
                                                                                   IPEndPoint signalChannelEndPoint,
                                                                                   IReadOnlyList<string> clientPublicFingerprints,
                                                                                   string serverVersion,
                                                                                   string serverKey)
        {
            var headers = BuildRequestHeaders(serverKey);
            var contentData = new SetSignalChannelRequest(serverId,
                                                          signalChannelEndPoint.Address.ToString(),
                                                          signalChannelEndPoint.Port, clientPublicFingerprints.ToList(),
                                                          serverVersion);
            return new RequestData<SetSignalChannelRequest>(headers, contentData);
        }


        private RequestData<DeactivateServerRequest> BuildDeactivateServerRequest(string serverId,
                                                                                   string serverVersion,
                                                                                   string serverKey)
        {
            var headers = BuildRequestHeaders(serverKey);
            return new RequestData<DeactivateServerRequest>(headers, new DeactivateServerRequest(serverId, serverVersion));
        }


        /// <summary>
        /// serverKey is sent as the Client-Signature header value exactly as given; unlike the
        /// device path, no signature is computed here. The user agent is read from configuration on
        /// every call.
        /// </summary>
        private List<RequestHeader> BuildRequestHeaders(string clientSignature)
        {
            var userAgent = webUserAgentConfiguration.GetUserAgent();
            return new List<RequestHeader>
                   {
                       new RequestHeader("User-Agent", userAgent),
                       new RequestHeader("Client-Signature", clientSignature)
                   };
        }
    }
}
