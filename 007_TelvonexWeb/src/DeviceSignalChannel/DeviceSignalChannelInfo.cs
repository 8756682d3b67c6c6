using System.Net;

namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// The signal server login and the two endpoints the web service hands out for one device.
    /// </summary>
    public class DeviceSignalChannelInfo
    {
        public DeviceSignalChannelInfo(string userName, string password, IPEndPoint signalServerEndpoint, IPEndPoint signalChannelEndpoint)
        {
            UserName = userName;
            Password = password;
            SignalServerEndpoint = signalServerEndpoint;
            SignalChannelEndpoint = signalChannelEndpoint;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public IPEndPoint SignalServerEndpoint { get; private set; }

        public IPEndPoint SignalChannelEndpoint { get; private set; }
    }
}
