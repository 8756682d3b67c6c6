/*
 * Opens a communication channel to a device in three stages. The ICE service supplies a control
 * channel, the control channel connects a relayed data stream, and that relay is then either
 * replaced by a peer-to-peer channel or kept. The peer-to-peer status store is consulted before an
 * upgrade is tried and updated with its outcome, so the next request for the same device sees the
 * latest result. Either way, the chosen stream is wrapped for usage reporting and tagged with its
 * path type before the communication channel factory builds the channel.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.ServerSide;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class ConnectionFactory : IConnectionFactory
    {
        /// <summary>
        /// Service used to get a control channel
        /// </summary>
        private readonly IIceConnectionService iceConnectionService;

        /// <summary>
        /// Service used to report usage information on data streams
        /// </summary>
        private readonly IUsageReportService usageReportService;

        /// <summary>
        /// The separate data channel relay factory
        /// </summary>
        private readonly IRelayChannelFactory relayChannelFactory;

        /// <summary>
        /// The peer-to-peer status object with memory to remember success or failure for devices
        /// </summary>
        private readonly IPeerToPeerStatus peerToPeerStatus;

        /// <summary>
        /// The communication channel factory
        /// </summary>
        private readonly ICommunicationChannelFactory communicationChannelFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionFactory"/> class.
        /// </summary>
        /// <param name="iceConnectionService">The ice connection service.</param>
        /// <param name="usageReportService">The usage report service.</param>
        /// <param name="communicationChannelFactory">The communication channel factory.</param>
        /// <param name="relayChannelFactory">The relay channel factory.</param>
        /// <param name="peerToPeerStatus">The peer to peer status.</param>
        public ConnectionFactory(
            IIceConnectionService iceConnectionService,
            IUsageReportService usageReportService,
            ICommunicationChannelFactory communicationChannelFactory,
            IRelayChannelFactory relayChannelFactory,
            IPeerToPeerStatus peerToPeerStatus)
        {
            this.iceConnectionService = iceConnectionService;
            this.usageReportService = usageReportService;
            this.communicationChannelFactory = communicationChannelFactory;
            this.relayChannelFactory = relayChannelFactory;
            this.peerToPeerStatus = peerToPeerStatus;
        }

        public async Task<ICommunicationChannel> CreateCommunicationChannelAsync(DeviceSerialNumber serialNumber, CancellationToken ct)
        {
            // A new control channel is requested on every call; pooling of finished channels
            // happens outside this class.
            var controlChannel = await this.iceConnectionService.GetControlChannelAsync(serialNumber, ct);
            return await this.CommunicationChannelFromControlChannelAsync(controlChannel, serialNumber, ct);
        }

        /// <summary>
        /// Owns the control channel until a relay channel takes it over: if the data-channel
        /// connect fails, the control channel is disposed and the exception rethrown, so the caller
        /// never gets a half-built connection.
        /// </summary>
        private async Task<ICommunicationChannel> CommunicationChannelFromControlChannelAsync(
            IControlChannel controlChannel,
            DeviceSerialNumber serialNumber, 
            CancellationToken ct)
        {
            IStreamWrapper dataStream;
            try
            {
                // Only RemoteAccessException is caught below; other exception types, including
                // cancellation, pass through this block unchanged.
                dataStream = await controlChannel.ConnectDataChannelAsync(serialNumber, ct);
            }
            catch (RemoteAccessException)
            {
                Log.Warn("Unable to connect data channel for {0}", serialNumber);
                controlChannel.Dispose(); // Release DataChannel connections
                throw;
            }

            // The control channel is handed to the relay channel, and the TURN branch below reads
            // it back through ControlChannel when it builds its replacement.
            var dataChannel = this.relayChannelFactory.CreateChannel(serialNumber, dataStream, controlChannel);
            return await this.CommunicationChannelFromRelayChannelAsync(controlChannel.StunServer, dataChannel, serialNumber, ct);
        }

        private async Task<ICommunicationChannel> CommunicationChannelFromRelayChannelAsync(
            IPEndPoint stunServer, 
            IDataRelayChannel dataRelayChannel, 
            DeviceSerialNumber serialNumber, 
            CancellationToken ct)
        {
            Log.Debug("Get communication channel for {0}.", serialNumber);
            var communicationChannelParameters = await this.GetCommunicationChannelParametersAsync(stunServer, dataRelayChannel, serialNumber, ct);
            return this.communicationChannelFactory.CreateChannel(communicationChannelParameters);
        }

        /// <summary>
        /// Gets the communication channel parameters asynchronous.
        /// </summary>
        /// <param name="stunServer">The stun server.</param>
        /// <param name="dataRelayChannel">The data relay channel.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="ct">The CT.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the communication channel parameters.</returns>
        private async Task<CommunicationChannelParameters> GetCommunicationChannelParametersAsync(
            IPEndPoint stunServer, 
            IDataRelayChannel dataRelayChannel, 
            DeviceSerialNumber serialNumber, 
            CancellationToken ct)
        {
            // When ShouldUse is false, no peer-to-peer attempt is made and the method goes
            // straight to the relay branch.
            if (this.peerToPeerStatus.ShouldUse(serialNumber))
            {
                Log.Info("Try to set up peer-to-peer for {0}", serialNumber);
                try
                {
                    // An OperationCanceledException or RemoteAccessException thrown anywhere from
                    // here to the return is caught below, recorded as a failure, and followed by
                    // the relay path using the same dataRelayChannel.
                    IDataChannel dataChannel = await dataRelayChannel.TryGetPeerToPeerChannelAsync(serialNumber, stunServer, ct);
                    
                    // Only the DataStream of the returned channel is kept; it is wrapped for usage
                    // reporting as PeerToPeer, and the wrapper becomes the new data channel.
                    dataChannel = new PeerToPeerChannel(new UsageReportStreamWrapper(this.usageReportService, serialNumber, dataChannel.DataStream, ReportType.PeerToPeer));
                    var communicationChannelParameters =  new CommunicationChannelParameters(serialNumber, dataChannel);

                    // Success is recorded and the relay closed only after the peer-to-peer
                    // parameters exist, so an earlier failure leaves the relay open for the
                    // fallback.
                    this.peerToPeerStatus.AddOrUpdateEntry(serialNumber, true);
                    dataRelayChannel.Close();
                    Log.Info("Uses peer-to-peer as communication channel for {0}.", serialNumber);
                    return communicationChannelParameters;
                }
                catch (OperationCanceledException)
                {
                    // A cancelled attempt also counts as a peer-to-peer failure, and it is not
                    // propagated: execution falls through and still returns a relay-based channel.
                    this.peerToPeerStatus.AddOrUpdateEntry(serialNumber, false);
                    Log.Info("Canceled while setup peer to peer connection for {0}", serialNumber);
                }
                catch (RemoteAccessException remoteAccessException)
                {
                    this.peerToPeerStatus.AddOrUpdateEntry(serialNumber, false);
                    Log.Info("Could not setup peer to peer connection for {0}. {1}", serialNumber, remoteAccessException.Message);
                }
            }

            // Reached both when peer-to-peer is not tried and when the attempt failed, so the
            // relay channel is still open at this point.
            Log.Info("Uses TURN data channel as communication channel for {0}.", serialNumber);
            // Relay traffic is tagged Relay, so its usage is reported separately from peer-to-peer
            // traffic.
            var reportWrapper = new UsageReportStreamWrapper(this.usageReportService, serialNumber, dataRelayChannel.DataStream, ReportType.Relay);

            // The replacement keeps the original relay's serial number and control channel but
            // uses the reporting wrapper as its stream, so all traffic through the returned
            // parameters is counted.
            dataRelayChannel = new DataRelayChannel(
                this.iceConnectionService, dataRelayChannel.DeviceSerialNumber, reportWrapper, dataRelayChannel.ControlChannel);
            return new CommunicationChannelParameters(serialNumber, dataRelayChannel);
        }
    }
}
