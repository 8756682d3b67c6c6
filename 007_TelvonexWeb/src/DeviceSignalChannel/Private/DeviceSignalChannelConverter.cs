/*
 * Maps a signal-server response into channel info by copying the user name and password and
 * turning each address and port pair into an IP endpoint. A null response is rejected up front,
 * and any address that is not an IP literal aborts the conversion.
 */
using System;
using System.Net;
using Telvonex.Core.Contracts;

namespace Telvonex.Web.DeviceSignalChannel.Private
{
    internal class DeviceSignalChannelConverter : IDeviceSignalChannelConverter
    {
        public DeviceSignalChannelInfo Convert(SignalServerResponse reponse)
        {
            Parameter.RequiresNotNull(reponse);

            return new DeviceSignalChannelInfo(
                reponse.UserName,
                reponse.Password,
                CreateEndpoint(reponse.SignalServerAddress, reponse.SignalServerPort),
                CreateEndpoint(reponse.DeviceSignalChannelAddress, reponse.DeviceSignalChannelPort));
        }

        private static IPEndPoint CreateEndpoint(string address, int port)
        {
            return new IPEndPoint(ParseToIpAddress(address), port);
        }

        private static IPAddress ParseToIpAddress(string ipAddress)
        {
            IPAddress parsedAddress;

            // TryParse accepts only IPv4 or IPv6 literals, and host names are never resolved.
            if (IPAddress.TryParse(ipAddress, out parsedAddress)) return parsedAddress;
            throw new TelvonexWebProtocolException("Ip address not in correct format: " + ipAddress, null);
        }
    }
}
