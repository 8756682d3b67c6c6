using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// Every channel built here shares the connection service given to this factory. The serial
    /// number, stream and control channel are passed through unchanged.
    /// </summary>
    internal class RelayChannelFactory : IRelayChannelFactory
    {
        private readonly IIceConnectionService connectionService;

        /// <summary>
        /// Constructor for <see cref="RelayChannelFactory"/>
        /// </summary>
        /// <param name="connectionService">Creates data channel between server and client</param>
        public RelayChannelFactory(IIceConnectionService connectionService)
        {
            this.connectionService = connectionService;
        }

        /// <summary>
        /// Returns new <see cref="IDataRelayChannel"/>
        /// </summary>
        public IDataRelayChannel CreateChannel(DeviceSerialNumber serialnumber, IStreamWrapper dataStream, IControlChannel controlChannel)
        {
            return new DataRelayChannel(connectionService, serialnumber, dataStream, controlChannel);
        }
    }
}
