using System.Net;
using System.Net.Sockets;

namespace Telvonex.Remoting.Connection.Common.Net
{
    /// <summary>
    /// Probes for a free loopback port by binding a listener and releasing it; the port is only
    /// free at probe time, so a caller may still find it taken.
    /// </summary>
    internal static class TcpUtils
    {
        public static DnsEndPoint GetUnusedLocalEndPoint(int add = 0)
        {
            // try first a fixed port range for a set of applications, fallback to any unused local port
            int[] portRange = { 60001, 60002, 60003, 60004, 60005, 60006, 60007, 0 };

            TcpListener tcpListener = null;
            foreach (int fromPort in portRange)
            {
                try
                {
                    tcpListener = new TcpListener(IPAddress.Loopback, fromPort == 0 ? 0 : fromPort + add);
                    tcpListener.Start();
                    break;
                }
                catch (SocketException ex)
                {
                    // 10048 means address in use and 10013 access denied; both move on to the next
                    // candidate, any other socket error propagates.
                    if ((ex.ErrorCode == 10048) || (ex.ErrorCode == 10013))
                    {
                        continue;
                    }

                    throw;
                }
            }

            // Port 0 is last, so the OS picks a free port if every fixed one fails; if that bind
            // also fails with 10048 or 10013, the loop ends with a null listener and this cast
            // throws.
            IPEndPoint ipEndPoint = (IPEndPoint)tcpListener.LocalEndpoint;
            DnsEndPoint retVal = new DnsEndPoint(ipEndPoint.Address.ToString(), ipEndPoint.Port);
            tcpListener.Stop();

            // if this port is used by another connection, the next connection would try a new port.
            return retVal;
        }
    }
}
