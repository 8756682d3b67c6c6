/*
 * Brings a remote-access server online through a TURN relay and keeps its published address fresh.
 * StartServerAsync runs three steps in order. First it gets signal server details and credentials.
 * Next it connects a control stream, allocates a relay, grants permission and starts a control
 * channel. Last it publishes the relayed endpoint and fingerprints to the signal channel service.
 * The publish step reschedules itself every three hours until cancellation or a failure. The same
 * cancellation token also disposes the control channel, and a new server key is fetched for each
 * signal channel call.
 */
namespace Telvonex.RemoteAccess.ServerSide.Private
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Turn;
    using Telvonex.RemoteAccess.Turn.Net;
    using Telvonex.Web.DeviceSignalChannel;
    using Telvonex.Web.OAuth;

    internal class ServerService : IServerService
    {
        /// <summary>
        /// Sent with every signal channel service call: get, set and deactivate.
        /// </summary>
        private const string ServerVersion = "1.0";
        /// <summary>
        /// Gap between re-publishes of the signal channel endpoint.
        /// </summary>
        private static readonly TimeSpan RefreshSetSignalChannelInterval = TimeSpan.FromHours(3);
        private readonly IServerNotifications serverNotifications;
        private readonly IServerSignalChannelService serverSignalChannelService;
        private readonly ITurnService turnService;
        private readonly IServerCredentialsService serverCredentialsService;
        private readonly IUsageReportService usageReportService;
        private readonly Func<IReusableSocketTcpClient> tcpClientProvider;
        private readonly Func<ControlChannelParameters, IServerControlChannel> serverControlChannelProvider;

        public ServerService(
            IServerNotifications serverNotifications,
            IServerSignalChannelService serverSignalChannelService,
            ITurnService turnService,
            IServerCredentialsService serverCredentialsService,
            IUsageReportService usageReportService,
            Func<IReusableSocketTcpClient> tcpClientProvider,
            Func<ControlChannelParameters, IServerControlChannel> serverControlChannelProvider)
        {
            this.serverNotifications = serverNotifications;
            this.serverSignalChannelService = serverSignalChannelService;
            this.turnService = turnService;
            this.serverCredentialsService = serverCredentialsService;
            this.usageReportService = usageReportService;
            this.tcpClientProvider = tcpClientProvider;
            this.serverControlChannelProvider = serverControlChannelProvider;
        }

        public async Task StartServerAsync(
            string serverId,
            IReadOnlyList<string> clientPublicFingerprints,
            X509Certificate2 serverCertificate,
            TokenCredentials serverTokenCredentials,
            CancellationToken ct)
        {
            Log.Info($"Starting server {serverId} ...");
            // Each step depends on the one before it. The endpoint and credentials feed the
            // control channel, and the control channel's relayed endpoint is what gets published.
            var signalServerInfo = await this.GetSignalServerInfoAsync(serverId, serverTokenCredentials, ct);
            var channelEndPoint = await this.OpenServerControlChannelAsync(
                serverId, signalServerInfo, clientPublicFingerprints, serverCertificate, ct);
            await this.SetDeviceSignalChannelAsync(serverId, channelEndPoint, clientPublicFingerprints, serverTokenCredentials, ct);
            Log.Info($"Started server {serverId}");
        }

        public async Task DeactivateServerAsync(string serverId, TokenCredentials serverCredentials, CancellationToken ct)
        {
            // Only the signal channel service is told. This method does not close any control
            // channel; that happens through cancellation.
            var serverKey = await this.serverCredentialsService.GetServerKeyAsync();

            await this.serverSignalChannelService.DeactivateServerAsync(serverId, ServerVersion, serverKey, serverCredentials, ct);
        }

        private async Task<SignalServerInfo> GetSignalServerInfoAsync(string serverId, TokenCredentials serverTokenCredentials, CancellationToken ct)
        {
            Log.Debug($"Get server signal server information for {serverId}");
            var serverKey = await this.serverCredentialsService.GetServerKeyAsync();
            var signalServerInfo = await this.serverSignalChannelService.GetSignalServerAsync(serverId, ServerVersion, serverKey, serverTokenCredentials, ct);

            Log.Debug($"Server {serverId} will use TURN {signalServerInfo.SignalServerEndpoint}");
            return signalServerInfo;
        }

        private async Task<IPEndPoint> OpenServerControlChannelAsync(
            string serverId,
            SignalServerInfo signalServerInfo,
            IReadOnlyList<string> clientPublicFingerprints,
            X509Certificate2 serverCertificate,
            CancellationToken ct)
        {
            var serverEndpoint = signalServerInfo.SignalServerEndpoint;
            Log.Info($"Open server TURN control channel for {serverId} at server {serverEndpoint} ...");

            // TURN credentials issued by the signal channel service, used for both the allocate
            // request and the permission request.
            var signalServerCredential = new NetworkCredential(signalServerInfo.UserName, signalServerInfo.Password);
            var signalServerEndpoint = signalServerInfo.SignalServerEndpoint;
            var serverControlChannel = await this.GetControlChannelForServerAsync(
                serverId, signalServerEndpoint, signalServerCredential, clientPublicFingerprints, serverCertificate, ct);

            // Registered only after the channel opened, so cancellation of the start token
            // disposes this running channel.
            ct.Register(() => CloseControlChannel(serverControlChannel));

            // The published endpoint is the relayed address the TURN server allocated, not a local
            // socket address.
            var channelEndPoint = new IPEndPoint(
                serverControlChannel.AllocationResult.IpEndPoint.Address,
                serverControlChannel.AllocationResult.IpEndPoint.Port);

            Log.Info($"Opened server TURN control channel at {channelEndPoint}");
            return channelEndPoint;
        }

        /// <summary>
        /// A channel already disposed only logs at debug level. Other non-fatal errors are logged
        /// as warnings, and fatal ones are not caught.
        /// </summary>
        private static void CloseControlChannel(IServerControlChannel serverControlChannel)
        {
            try
            {
                Log.Info("Closing server control channel");
                serverControlChannel.Dispose();
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Closed server control channel");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Exception while closing control channel {ex}");
            }
        }

        /// <summary>
        /// If the set call throws, no refresh is scheduled and the exception reaches
        /// StartServerAsync or the refresh handler.
        /// </summary>
        private async Task SetDeviceSignalChannelAsync(
            string serverId, IPEndPoint channelEndPoint, IReadOnlyList<string> clientPublicFingerprints, TokenCredentials serverTokenCredentials, CancellationToken ct)
        {
            Log.Info($"Setting signal channel address '{channelEndPoint}' for {serverId} ...");
            var serverKey = await this.serverCredentialsService.GetServerKeyAsync();
            await this.serverSignalChannelService.SetDeviceSignalChannelAsync(serverId, channelEndPoint, clientPublicFingerprints, ServerVersion, serverKey, serverTokenCredentials, ct);
            // Scheduled only after a successful set. Each refresh calls this method again, which
            // forms a chain that repeats every three hours.
            this.ScheduleAutoRefreshOfSetSignalChannel(serverId, channelEndPoint, clientPublicFingerprints, serverTokenCredentials, ct);
            Log.Debug($"Done setting signal channel address '{channelEndPoint}' for {serverId}");
        }

#pragma warning disable S3168 // "async" methods should not return "void"
        private void ScheduleAutoRefreshOfSetSignalChannel(
            string serverId, IPEndPoint channelEndPoint, IReadOnlyList<string> clientPublicFingerprints, TokenCredentials serverTokenCredentials, CancellationToken ct)
        {
            // The delay ignores the token, so after cancellation the timer still runs the full
            // interval and ends at the check below.
            Task.Delay(RefreshSetSignalChannelInterval).ContinueWith(async _ =>
            {
                try
                {
                    // Once cancelled, nothing is sent and no further refresh is scheduled, so the
                    // chain ends.
                    if (!ct.IsCancellationRequested)
                    {
                        await this.SetDeviceSignalChannelAsync(serverId, channelEndPoint, clientPublicFingerprints, serverTokenCredentials, ct);
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to refresh SetDeviceSignalChannel, {ex}");
                    this.serverNotifications.ConnectionFailed();
                }
            }).FailOnFaulted();
        }
#pragma warning restore S3168 // "async" methods should not return "void"

        private async Task<IServerControlChannel> GetControlChannelForServerAsync(
            string serverId,
            IPEndPoint signalServerEndpoint,
            NetworkCredential signalServerCredential,
            IReadOnlyList<string> clientPublicFingerprints,
            X509Certificate2 serverCertificate,
            CancellationToken ct)
        {
            // TURN order is connect, allocate, then create permission, all on the same stream. The
            // allocation result is passed to both later steps.
            var controlStream = await this.GetControlConnectionStreamAsync(serverId, signalServerEndpoint, ct);
            var allocationResult = await this.turnService.AllocateRequestAsync(controlStream, signalServerCredential, ct);

            await this.turnService.SendCreatePermissionRequestAsync(controlStream, allocationResult, signalServerCredential, ct);

            var serverControlChannel = this.CreateServerControlChannel(
                serverId, signalServerEndpoint, signalServerCredential, controlStream, allocationResult, clientPublicFingerprints, serverCertificate);
            // Started before returning, so the channel is running before its endpoint is
            // published.
            serverControlChannel.Start();
            return serverControlChannel;
        }

        private IServerControlChannel CreateServerControlChannel(
            string serverId,
            IPEndPoint signalServerEndpoint,
            NetworkCredential signalServerCredential,
            Net.IStreamWrapper controlStream,
            AllocationResult allocationResult,
            IReadOnlyList<string> clientPublicFingerprints,
            X509Certificate2 serverCertificate)
        {
            var controlChannelParameters = new ControlChannelParameters(
                serverId, controlStream, allocationResult, signalServerCredential, signalServerEndpoint, clientPublicFingerprints, serverCertificate);
            var serverControlChannel = this.serverControlChannelProvider(controlChannelParameters);
            return serverControlChannel;
        }

        /// <summary>
        /// Maps connection failures of the four caught kinds to RemoteAccessException, keeping the
        /// original as the inner exception. Other exceptions, such as cancellation, pass through
        /// unchanged.
        /// </summary>
        private async Task<Net.IStreamWrapper> GetControlConnectionStreamAsync(string serverId, IPEndPoint endpoint, CancellationToken ct)
        {
            try
            {
                Log.Info("Connect control channel stream ...");
                // A new TCP client is made for each control connection.
                var controlConnectionTcpClient = this.tcpClientProvider();
                await controlConnectionTcpClient.ConnectAsync(endpoint, ct);
                var reusableStreamWrapper = controlConnectionTcpClient.GetStream();

                // The stream is handed to the usage report service tagged with the server id and
                // ReportType.Control.
                return new UsageReportStreamWrapper(this.usageReportService, serverId, reusableStreamWrapper, ReportType.Control);
            }
            catch (System.IO.IOException ex)
            {
                Log.Info($"Could not connect control channel turn server: {endpoint}, {ex}");
                throw new RemoteAccessException("Could not connect control channel.", ex);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                Log.Info($"Could not connect control channel turn server: {endpoint}, {ex}");
                throw new RemoteAccessException("Could not connect control channel.", ex);
            }
            catch (InvalidOperationException ex)
            {
                Log.Info($"The TcpClient is not connected to the turn server: {endpoint}, {ex}");
                throw new RemoteAccessException("Could not connect control channel.", ex);
            }
            catch (Net.RemoteAccessProxyException ex)
            {
                Log.Info($"Could not connect to the turn server {endpoint} through proxy. {ex}");
                throw new RemoteAccessException("Could not connect control channel.", ex);
            }
        }
    }
}
