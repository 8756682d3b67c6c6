using System.Net;
using System.Net.Sockets;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Private.Common.Net {
    internal static class TcpUtils {

        /// <summary>
        /// Returns a local endpoint who's port is not currently in use.
        /// Note: Use this endpoint as soon as possible as there is always a chance that another process will take it. 
        /// </summary>
        public static DnsEndPoint GetUnusedLocalEndPoint(int add = 0) {

            // Fixed ports come first; the trailing 0 makes the OS assign any free port, so the
            // loop ends with a started listener unless an unexpected socket error is rethrown.
            var portsToTry = new[] { 60001, 60002, 60003, 60004, 60005, 60006, 60007, 0 };
            TcpListener temp = null;

            foreach (var p in portsToTry) {

                try {
                    temp = new TcpListener(IPAddress.Loopback, p + add);
                    temp.Start();
                } catch (SocketException se) {
                    // Only "in use" and "access denied" move on to the next candidate; any other
                    // socket error propagates.
                    if (se.ErrorCode == (int)SocketError.AddressAlreadyInUse || se.ErrorCode == (int)SocketError.AccessDenied)
                        continue;
                    throw;
                }
                break;
            }

            // Read after Start so a port of 0 has been replaced by the port the OS actually bound.
            var ep = (IPEndPoint)temp.LocalEndpoint;
            var end = new DnsEndPoint(ep.Address.ToString(), ep.Port);

            // Stopping frees the port for the caller, who may lose it to another process before
            // binding.
            temp.Stop();
            return end;
        }
    }
}
