/*
 * Immutable body for the deactivate call; only the serial number is checked with
 * Parameter.RequiresNotNull, so ACAPVersion may be null.
 */
using Telvonex.Core.Contracts;


namespace Telvonex.Web.DeviceSignalChannel.Private.Server
{
    internal class DeactivateServerRequest
    {
        public DeactivateServerRequest(string serialNumber, string acapVersion)
        {
            Parameter.RequiresNotNull(serialNumber);

            SerialNumber = serialNumber;
            ACAPVersion = acapVersion;
        }


        public string SerialNumber { get; private set; }

        public string ACAPVersion { get; }
    }
}
