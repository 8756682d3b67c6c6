using System.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// Holds the device signal channel information from the device signal channel service.
    /// </summary>
    internal class DeviceSignalChannelInfo
    {
        /// <summary>
        /// Creates a new <see cref="DeviceSignalChannelInfo"/>
        /// </summary>
        /// <param name="signalServerUserName">The the device signal channel turn server user name.</param>
        /// <param name="signalServerPassword">The device signal channel turn server password.</param>
        /// <param name="signalServerEndpoint">The device signal channel turn server end point.</param>
        /// <param name="deviceSignalChannelEndpoint">The device signal channel connect end point.</param>
        public DeviceSignalChannelInfo(string signalServerUserName, string signalServerPassword,
            IPEndPoint signalServerEndpoint, IPEndPoint deviceSignalChannelEndpoint)
        {
            // The user name and password are the relay server credentials the control channel uses
            // for its allocation.
            SignalServerUserName = signalServerUserName;
            SignalServerPassword = signalServerPassword;
            // This endpoint is used both for the control connection and for every data connection.
            SignalServerEndpoint = signalServerEndpoint;
            // This is the address the relay server is asked to connect to for each data channel.
            DeviceSignalChannelEndpoint = deviceSignalChannelEndpoint;
        }

        /// <summary>
        /// Gets the device signal channel turn server user name.
        /// </summary>
        public string SignalServerUserName { get; private set; }

        /// <summary>
        /// Gets the device signal channel turn server password.
        /// </summary>
        public string SignalServerPassword { get; private set; }

        /// <summary>
        /// Gets the device signal channel connect end point.
        /// </summary>
        public IPEndPoint DeviceSignalChannelEndpoint { get; private set; }

        /// <summary>
        /// Gets the device signal channel turn server end point.
        /// </summary>
        public IPEndPoint SignalServerEndpoint { get; private set; }
    }
}
