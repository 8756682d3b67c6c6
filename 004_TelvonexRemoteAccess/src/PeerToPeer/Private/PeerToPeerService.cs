/*
 * Opens a direct TCP connection from the client's local endpoint to the device's public endpoint
 * and upgrades it to client-side SSL. The public ConnectAsync first refuses if the default proxy
 * would handle the client's public endpoint. It then exchanges peer-to-peer data through the
 * negotiation service to learn the device endpoint and hands off to the private ConnectAsync. That
 * method binds a fresh TCP client, retries the connection until it succeeds or an exception ends
 * the loop, and then enables SSL with the application and device certificates. The failures it
 * catches close the client and surface as RemoteAccessException, a peer-to-peer TimeoutException
 * or the caller's cancellation.
 */
namespace Telvonex.RemoteAccess.PeerToPeer.Private
{
    using System;
    using System.Globalization;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Connection;
    using Telvonex.RemoteAccess.Device;
    using Telvonex.RemoteAccess.Net;
    using Telvonex.RemoteAccess.Turn.Net;

    internal class PeerToPeerService : IPeerToPeerService
    {
        /// <summary>
        /// These are the Winsock codes for an already connected socket and an address in use; they
        /// stop the retry loop instead of letting it try again.
        /// </summary>
        private const int AlreadyConnectedErrorCode = 10056;
        private const int AddressInUseErrorCode = 10048;
        private readonly INegotiationService negotiationService;
        private readonly ITimeoutProvider timeoutProvider;
        private readonly IConnectThroughProxyService connectThroughProxyService;
        private readonly IWebServiceCredentialsService webServiceCredentialsService;
        /// <summary>
        /// Called once per connection, so every connection starts with a fresh client.
        /// </summary>
        private readonly Func<IDataConnectionTcpClient> tcpClientProvider;

        public PeerToPeerService(
            INegotiationService negotiationService,
            ITimeoutProvider timeoutProvider,
            IConnectThroughProxyService connectThroughProxyService,
            IWebServiceCredentialsService webServiceCredentialsService,
            Func<IDataConnectionTcpClient> tcpClientProvider)
        {
            this.negotiationService = negotiationService;
            this.timeoutProvider = timeoutProvider;
            this.connectThroughProxyService = connectThroughProxyService;
            this.webServiceCredentialsService = webServiceCredentialsService;
            this.tcpClientProvider = tcpClientProvider;
        }

        public async Task<IStreamWrapper> ConnectAsync(PeerToPeerClientData clientData, CancellationToken ct)
        {
            Parameter.RequiresNotNull(clientData, nameof(clientData));

            // If a proxy would be used, a direct connection is impossible, so this fails before
            // any negotiation traffic is sent.
            var deviceProxyUrl = this.connectThroughProxyService.GetUriToProxy(clientData.ClientPublicEnpoint);

            if (deviceProxyUrl != null)
            {
                Log.Debug($"P2P to {clientData.ClientPublicEnpoint} would require proxy {deviceProxyUrl}");
                throw new RemoteAccessException("p2p prevented by proxy for: " + clientData.ClientPublicEnpoint);
            }

            // The same value bounds the negotiation and then, separately, the connect-and-SSL
            // phase, so the whole call can take up to twice this long.
            TimeSpan timeout = this.timeoutProvider.Timeout;
            PeerToPeerResponse response = await this.negotiationService.ExchangePeerToPeerDataAsync(clientData, timeout, ct);

            var localEndPoint = clientData.LocalEndPoint;
            var publicClientEndpoint = clientData.ClientPublicEnpoint;
            var publicDeviceEndPoint = response.DeviceEndPoint;
            Log.Info($"Try p2p {localEndPoint} -> {publicClientEndpoint} -> {publicDeviceEndPoint}");

            // The client's public endpoint only appears in the log; the connection runs from the
            // local endpoint to the device's public endpoint.
            return await this.ConnectAsync(clientData.SerialNumber, localEndPoint, publicDeviceEndPoint, timeout, ct);
        }

        /// <summary>
        /// Fetches the application credentials first, then the device certificate. A certificate
        /// failure becomes RemoteAccessException without the inner exception. The stream is
        /// upgraded in place and the same object is returned.
        /// </summary>
        private async Task<IStreamWrapper> EnableSslAsync(DeviceSerialNumber serialNumber, IStreamWrapper peerToPeerStream, CancellationToken ct)
        {
            Log.Info("Switch peer-to-peer stream to SSL for {0}", serialNumber);

            WebServiceCredentials credentials;
            DeviceCertificate deviceCertificate;

            try
            {
                credentials = await this.webServiceCredentialsService.GetWebServiceCredentialsAsync();
                deviceCertificate = await this.webServiceCredentialsService.GetDeviceCertificateAsync(serialNumber);
            }
            catch (RemoteAccessCertificateException)
            {
                throw new RemoteAccessException("Failed to get application certificate or token credentials");
            }

            if (deviceCertificate == null || credentials.Certificate == null)
            {
                throw new RemoteAccessException("No device certificate or application certificate");
            }

            await peerToPeerStream.EnableClientSslAsync(credentials.Certificate, deviceCertificate, ct);

            return peerToPeerStream;
        }
        
        private async Task<IStreamWrapper> ConnectAsync(DeviceSerialNumber serialNumber,
            System.Net.IPEndPoint clientEndPoint,
            System.Net.IPEndPoint deviceEndPoint,
            TimeSpan timeout,
            CancellationToken ct)
        {
            // The timeout source is kept apart from the linked one so that the cancellation
            // handler can tell an elapsed timeout from the caller's cancellation.
            using (var timeoutCts = new CancellationTokenSource(timeout))
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, ct))
            {
                IDataConnectionTcpClient tcpClient = null;
                try
                {
                    Log.Info("Start connecting peer-to-peer from {0} to {1}.", clientEndPoint, deviceEndPoint);

                    tcpClient = this.tcpClientProvider();
                    // Binding before connecting makes the outgoing connection leave from the
                    // negotiated local endpoint.
                    tcpClient.Bind(clientEndPoint);
                    // Retries run back to back on the same client with no delay. If no attempt
                    // succeeds, the loop ends only when an exception leaves TryConnectToPeerAsync,
                    // for example a cancellation once the timeout elapses.
                    while (await TryConnectToPeerAsync(tcpClient, deviceEndPoint, cts.Token) == false)
                    {
                    }

                    Log.Info("Peer-to-peer connected.");
                    var peerToPeerStream = tcpClient.GetStream();
                    
                    // The return value is the same stream object, so the reference already held is
                    // returned.
                    await this.EnableSslAsync(serialNumber, peerToPeerStream, cts.Token);
                    return peerToPeerStream;
                }
                catch (ObjectDisposedException e)
                {
                    Log.Warn("Object disposed when connecting to peer", e);
                    tcpClient?.Close();
                    throw new RemoteAccessException("Error when connecting to peer.", e);
                }
                catch (SocketException e)
                {
                    Log.Warn("A socket error occured while connecting to peer", e);
                    tcpClient?.Close();
                    throw new RemoteAccessException("Error when connecting to peer.", e);
                }
                catch (OperationCanceledException e)
                {
                    Log.Info("Peer-to-peer connection was canceled", e);
                    tcpClient?.Close();
                    // If ten seconds have elapsed, the cancellation becomes a peer-to-peer
                    // TimeoutException; if only the caller cancelled, the original exception is
                    // rethrown. When both fired, the timeout wins.
                    ThrowIfTimeout(timeoutCts);
                    throw;
                }
            }
        }

        private static void ThrowIfTimeout(CancellationTokenSource timeoutCts)
        {
            if (timeoutCts.IsCancellationRequested)
            {
                Log.Info("Failed to create peer-to-peer connection, operation timed out");
                throw new Telvonex.RemoteAccess.PeerToPeer.TimeoutException();
            }
        }

        /// <summary>
        /// Returns true once connected. It returns false after a RemoteAccessProxyException or any
        /// SocketException other than the two listed codes, which throw RemoteAccessException. Any
        /// other exception, including cancellation, propagates to the caller.
        /// </summary>
        private static async Task<bool> TryConnectToPeerAsync(ITcpClient tcpClient, System.Net.IPEndPoint deviceEndPoint, CancellationToken ct)
        {
            try
            {
                await tcpClient.ConnectAsync(deviceEndPoint, ct);
                return true;
            }
            catch (SocketException e)
            {
                if (e.ErrorCode == AlreadyConnectedErrorCode
                    || e.ErrorCode == AddressInUseErrorCode)
                {
                    throw new RemoteAccessException(string.Format(CultureInfo.InvariantCulture, "Could not connect P2P. {0}. {1}: {2}", deviceEndPoint, e.ErrorCode, e.Message));
                }
            }
            catch (RemoteAccessProxyException)
            {
            }

            return false;
        }
    }
}
