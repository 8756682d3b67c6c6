using System.Net;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// A camera of a site as the site service returns it, with the host name and the local and
    /// external addresses it was last seen on (each may be missing).
    /// </summary>
    internal class InternetCamera : Camera
    {
        public InternetCamera(string serialNumber, string name, int videoSource, string manualAddress, int manualPort,
                              string hostName, IPAddress localAddress, int localPort, IPAddress externalAddress, int externalPort)
            : base(serialNumber, name, videoSource, manualAddress, manualPort)
        {
            HostName = hostName;
            LocalAddress = localAddress;
            LocalPort = localPort;
            ExternalAddress = externalAddress;
            ExternalPort = externalPort;
        }

        public string HostName { get; private set; }

        public IPAddress LocalAddress { get; private set; }

        public int LocalPort { get; private set; }

        public IPAddress ExternalAddress { get; private set; }

        public int ExternalPort { get; private set; }
    }
}
