using System.Net;

namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// The signal server login and endpoint the web service hands out for one server.
    /// </summary>
    public class SignalServerInfo
    {
        public SignalServerInfo(string userName, string password, IPEndPoint signalServerEndpoint)
        {
            UserName = userName;
            Password = password;
            SignalServerEndpoint = signalServerEndpoint;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public IPEndPoint SignalServerEndpoint { get; private set; }
    }
}
