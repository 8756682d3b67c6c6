/*
 * Turns server JSON responses into SignalServerInfo or DeviceSignalChannelInfo by parsing each
 * address string and port into an IPEndPoint. An address that does not parse raises
 * TelvonexWebProtocolException, so a malformed reply fails the whole conversion instead of
 * yielding a partial result.
 */
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.Web.DeviceSignalChannel.Private.Device;
using Telvonex.Web.DeviceSignalChannel.Private.Server;


namespace Telvonex.Web.DeviceSignalChannel.Private
{
    internal static class Converter
    {
        public static SignalServerInfo ToSignalServerInfo(ServerSignalServerResponse response)
        {
            Parameter.RequiresNotNull(response);

            return new SignalServerInfo(response.UserName, response.Password,
                                        ToIpEndPoint(response.SignalServerAddress, response.SignalServerPort));
        }


        public static DeviceSignalChannelInfo ToSignalChannelInfo(DeviceSignalServerResponse response)
        {
            Parameter.RequiresNotNull(response);

            // The device reply yields two endpoints, signal server first and device signal channel
            // second, each built from its own address and port pair.
            return new DeviceSignalChannelInfo(response.UserName, response.Password,
                                               ToIpEndPoint(response.SignalServerAddress, response.SignalServerPort),
                                               ToIpEndPoint(response.DeviceSignalChannelAddress,
                                                            response.DeviceSignalChannelPort));
        }


        private static IPEndPoint ToIpEndPoint(string address, int port)
        {
            return new IPEndPoint(ToIpAddress(address), port);
        }

        private static IPAddress ToIpAddress(string ipAddress)
        {
            // IPAddress.TryParse returns false for null as well as for malformed text, so both
            // cases reach the protocol exception, whose message includes the rejected text.
            if (!IPAddress.TryParse(ipAddress, out var ip))
            {
                throw new TelvonexWebProtocolException("Ip address not in correct format: " + ipAddress, null);
            }

            return ip;
        }
    }
}
