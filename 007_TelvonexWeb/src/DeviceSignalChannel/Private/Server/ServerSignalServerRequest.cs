/*
 * Immutable body for the get signal server call; serial number and ACAPVersion are both checked
 * with Parameter.RequiresNotNull, so a null server version fails before any request is sent.
 */
using Telvonex.Core.Contracts;


namespace Telvonex.Web.DeviceSignalChannel.Private.Server
{
    internal class ServerSignalServerRequest
    {
        public ServerSignalServerRequest(string serialNumber, string acapVersion)
        {
            Parameter.RequiresNotNull(serialNumber);
            Parameter.RequiresNotNull(acapVersion);

            SerialNumber = serialNumber;
            ACAPVersion = acapVersion;
        }


        public string SerialNumber { get; private set; }
        public string ACAPVersion { get; private set; }
    }
}
