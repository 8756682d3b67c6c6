/*
 * Sets up the TURN-relayed connections used to reach a device, plus an optional peer-to-peer path.
 * GetControlChannelAsync gets web service credentials, asks the device signal channel service for
 * the signal server endpoint and its TURN credentials, opens a TCP control stream wrapped for
 * usage reporting, makes a TURN allocation and passes the results to the control channel provider.
 * GetDataChannelAsync then uses those ControlChannelParameters to send a connect request over the
 * control stream, opens a separate TCP data stream to the same server, binds it to the returned
 * connection id and enables client TLS on it. Network and TURN failures in the helpers are
 * rethrown as RemoteAccessException.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Lookup;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.PeerToPeer;
using Telvonex.RemoteAccess.ServerSide;
using Telvonex.RemoteAccess.Turn;
using Telvonex.RemoteAccess.Turn.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class IceConnectionService : IIceConnectionService
    {
        private readonly IWebServiceCredentialsService webServiceCredentialsService;
        private readonly ITurnService turnService;
        private readonly IStunLookupService stunLookupService;
        /// <summary>
        /// Builds the control channel from the finished parameters; an ObjectDisposedException it
        /// throws becomes a RemoteAccessException.
        /// </summary>
        private readonly Func<ControlChannelParameters,IControlChannel> controlChannelProvider;
        /// <summary>
        /// A client is taken from the matching provider on each call to open a control or data
        /// stream.
        /// </summary>
        private readonly Func<IReusableSocketTcpClient> controlConnectionTcpClientProvider;
        private readonly Func<IDataConnectionTcpClient> dataConnectionTcpClientProvider;
        private readonly IPeerToPeerService peerToPeerService;
        private readonly IUsageReportService usageReportService;
        private readonly IDeviceSignalChannelService deviceSignalChannelService;

        public IceConnectionService(IDeviceSignalChannelService deviceSignalChannelService, IWebServiceCredentialsService webServiceCredentialsService, ITurnService turnService, IStunLookupService stunLookupService, IPeerToPeerService peerToPeerService, IUsageReportService usageReportService, Func<ControlChannelParameters,IControlChannel> controlChannelProvider, Func<IReusableSocketTcpClient> controlConnectionTcpClientProvider, Func<IDataConnectionTcpClient> dataConnectionTcpClientProvider)
        {
            this.deviceSignalChannelService = deviceSignalChannelService;
            this.webServiceCredentialsService = webServiceCredentialsService;
            this.turnService = turnService;
            this.stunLookupService = stunLookupService;
            this.controlChannelProvider = controlChannelProvider;
            this.controlConnectionTcpClientProvider = controlConnectionTcpClientProvider;
            this.dataConnectionTcpClientProvider = dataConnectionTcpClientProvider;
            this.peerToPeerService = peerToPeerService;
            this.usageReportService = usageReportService;
        }

        public async Task<IControlChannel> GetControlChannelAsync(DeviceSerialNumber serialNumber, CancellationToken ct)
        {
            WebServiceCredentials webServiceCredentials;
            try
            {
                webServiceCredentials = await webServiceCredentialsService.GetWebServiceCredentialsAsync();
            }
            catch (RemoteAccessCertificateException)
            {
                // The certificate exception is not attached as the inner exception; callers see
                // only the RemoteAccessException message.
                throw new RemoteAccessException("Failed to get application certificate or token credentials", null);
            }

            var deviceSignalChannelInfo = await
                deviceSignalChannelService.GetDeviceSignalChannelInfoAsync(serialNumber, webServiceCredentials, ct);

            // The control stream connects to the signal server endpoint, the same TURN server the
            // data streams later connect to.
            var controlStream = await GetControlConnectionStreamAsync(deviceSignalChannelInfo.SignalServerEndpoint, ct);

            // Wrapping before the allocation means the allocation and every later request sent
            // through parameters.ControlStream pass through the usage report wrapper as Control
            // traffic.
            controlStream = new UsageReportStreamWrapper(usageReportService,serialNumber,controlStream, ReportType.Control);

            // The signal server user name and password become the TURN credentials reused for
            // allocation, refresh, connect and bind requests.
            var controlChannelCredentials = new NetworkCredential(deviceSignalChannelInfo.SignalServerUserName, deviceSignalChannelInfo.SignalServerPassword);
            var allocationRequest = await turnService.AllocateRequestAsync(controlStream, controlChannelCredentials, ct);

            var controlChannelParameters = new ControlChannelParameters(controlStream, serialNumber, allocationRequest, controlChannelCredentials, deviceSignalChannelInfo);

            try
            {
                return controlChannelProvider.Invoke(controlChannelParameters);
            }
            catch (ObjectDisposedException e)
            {
                throw new RemoteAccessException("Could not provide control channel", e);
            }
        }

        public async Task<IStreamWrapper> GetDataChannelAsync(DeviceSerialNumber deviceSerialNumber, ControlChannelParameters parameters, CancellationToken ct)
        {
            Log.Debug("Send connect request for {0}", deviceSerialNumber);
            // Order matters: the connect request on the control stream yields the connection id,
            // and only then is the data stream opened and bound to it.
            var connectionResult = await ConnectRequestAsync(deviceSerialNumber, parameters, ct);
            // Unlike the control stream, the data stream is not wrapped for usage reporting.
            var dataStream = await GetDataConnectionStreamAsync(parameters, ct);
            await ConnectionBindAsync(dataStream, parameters, connectionResult, ct);

            // Connection id bytes are logged as hyphenated hex; for example bytes 0x0A and 0xFF
            // give 0A-FF.
            Log.Info("Bound Connection succeded for {0}. ConnectionId: {1}", deviceSerialNumber, BitConverter.ToString(connectionResult.ConnectionId.ToArray()));

            WebServiceCredentials webServiceCredentials;
            DeviceCertificate deviceCertificate;
            try
            {
                webServiceCredentials = await webServiceCredentialsService.GetWebServiceCredentialsAsync();
                deviceCertificate = await webServiceCredentialsService.GetDeviceCertificateAsync(deviceSerialNumber);
            }
            catch (RemoteAccessCertificateException)
            {
                throw new RemoteAccessException("Failed to get application certificate or token credentials", null);
            }

            // Both certificates are passed to EnableClientSslAsync below, so either one missing
            // stops the call here with a RemoteAccessException.
            if (deviceCertificate == null || webServiceCredentials.Certificate == null)
                throw new RemoteAccessException("No device certificate or application certificate");
            
            // Returned only after this completes, so callers get the stream with TLS set up on top
            // of the TURN binding.
            await dataStream.EnableClientSslAsync(webServiceCredentials.Certificate, deviceCertificate, ct);

            return dataStream;
        }

        /// <summary>
        /// Tries to establish a P2P connection with the server. If successful the P2P connection will be used.
        /// </summary>
        /// <param name="serialNumber">The serial number of the device to connect to</param>
        /// <param name="dataStream">The relayed data stream to the device</param>
        /// <param name="server">The stun server to look up the mapped address on</param>
        /// <param name="ct">A <see cref="CancellationToken"/> to cancel the operation</param>
        /// <returns>The established <see cref="PeerToPeerChannel"/>.</returns>
        public async Task<PeerToPeerChannel> GetPeerToPeerConnectionAsync(DeviceSerialNumber serialNumber, IStreamWrapper dataStream, IPEndPoint server, CancellationToken ct)
        {
            Parameter.RequiresNotNull(dataStream, nameof(dataStream));
            Parameter.RequiresNotNull(server, nameof(server));

            Log.Debug("Do stun bind on: " + server);
            // The STUN binding yields both the public mapped endpoint and the local endpoint used
            // for the lookup; both go into the client data.
            var data =await stunLookupService.GetMappedAddressAsync(server, ct);
            var clientData = new PeerToPeerClientData(serialNumber, data.MappedEndPoint, data.LocalIpEndPoint, dataStream);
            // The relayed data stream travels with the client data, and the peer-to-peer service's
            // result is wrapped as a PeerToPeerChannel.
            return new PeerToPeerChannel(await peerToPeerService.ConnectAsync(clientData, ct));
        }

        /// <summary>
        /// Only TurnCommunicationException is converted; it is logged with the connection id before
        /// being rethrown as RemoteAccessException.
        /// </summary>
        private async Task ConnectionBindAsync(IStreamWrapper dataStream, ControlChannelParameters parameters, ConnectResult connectionResult, CancellationToken ct)
        {
            try
            {
                await turnService.ConnectionBindAsync(dataStream, connectionResult,
                    parameters.ControlChannelCredentials, parameters.AllocationResult, ct);
            }
            catch (TurnCommunicationException e)
            {
                Log.Warn("Could not do a connection bind request with connection id: {0}. {1}", connectionResult.ConnectionId, e);
                throw new RemoteAccessException("Could not do a connection bind request", e);
            }
        }

        private async Task<IStreamWrapper> GetDataConnectionStreamAsync(ControlChannelParameters parameters, CancellationToken ct)
        {
            try
            {
                // The data stream goes to the same signal server endpoint as the control stream;
                // only socket and proxy failures are converted here.
                var dataConnectionTcpClient = dataConnectionTcpClientProvider.Invoke();
                await dataConnectionTcpClient.ConnectAsync(parameters.DeviceSignalChannelInfo.SignalServerEndpoint, ct);
                return dataConnectionTcpClient.GetStream();
            }
            catch (SocketException e)
            {
                Log.Warn("Could not connect data connection.", e);
                throw new RemoteAccessException("Could not connect data connection.", e);
            }
            catch (RemoteAccessProxyException e)
            {
                Log.Warn("Could not connect data connection through proxy.", e);
                throw new RemoteAccessException("Could not connect data connection.", e);
            }
        }

        private async Task<ConnectResult> ConnectRequestAsync(DeviceSerialNumber deviceSerialNumber, ControlChannelParameters parameters, CancellationToken ct)
        {
            try
            {
                // The target is the device signal channel endpoint, while the request itself
                // travels over the control stream with the control channel's allocation and
                // credentials.
                return await turnService.ConnectRequestAsync(parameters.ControlStream, deviceSerialNumber, parameters.AllocationResult, parameters.ControlChannelCredentials, parameters.DeviceSignalChannelInfo.DeviceSignalChannelEndpoint, ct);
            }
            catch (TurnCommunicationException e)
            {
                Log.Warn("Connect request to {0} failed for {1}.\n{2}", parameters.DeviceSignalChannelInfo.DeviceSignalChannelEndpoint, parameters.DeviceSerialNumber, e);
                throw new RemoteAccessException("Could not do connect request", e);
            }
        }

        private async Task<IStreamWrapper> GetControlConnectionStreamAsync(IPEndPoint signalServerEndpoint, CancellationToken ct)
        {
            try
            {
                Log.Info("Connect control channel");

                // I/O, socket, not-connected and proxy failures are each logged and rethrown as
                // the same RemoteAccessException; other exceptions propagate unchanged.
                var reusableSocketTcpClient = controlConnectionTcpClientProvider.Invoke();
                await reusableSocketTcpClient.ConnectAsync(signalServerEndpoint, ct);
                return reusableSocketTcpClient.GetStream();
            }
            catch (IOException e)
            {
                Log.Info("Could not connect control channel turn server: {0}. {1}", signalServerEndpoint, e);
                throw new RemoteAccessException("Could not connect control channel.", e);
            }
            catch (SocketException e)
            {
                Log.Info("Could not connect control channel turn server: {0}. {1}", signalServerEndpoint, e);
                throw new RemoteAccessException("Could not connect control channel.", e);
            }
            catch (InvalidOperationException e)
            {
                Log.Info("The TcpClient is not connected to the turn server: {0}. {1}", signalServerEndpoint, e);
                throw new RemoteAccessException("Could not connect control channel.", e);
            }
            catch (RemoteAccessProxyException e)
            {
                Log.Info("The TcpClient could not connect to the turn server {0} through proxy. {1}", signalServerEndpoint, e);
                throw new RemoteAccessException("Could not connect control channel.", e);
            }
        }
    }
}
