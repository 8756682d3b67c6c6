/*
 * Immutable body for the set signal channel call, holding the serial number, the device signal
 * channel address and port, the client public fingerprints and the version.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;


namespace Telvonex.Web.DeviceSignalChannel.Private.Server
{
    internal class SetSignalChannelRequest
    {
        public SetSignalChannelRequest(string serialNumber,
                                       string deviceSignalChannelAddress,
                                       int deviceSignalChannelPort,
                                       IList<string> clientPublicFingerprints,
                                       string acapVersion)
        {
            // Only the serial number and the fingerprint list are checked with
            // Parameter.RequiresNotNull; address and version are stored as given, and an empty
            // fingerprint list is accepted.
            Parameter.RequiresNotNull(serialNumber);
            Parameter.RequiresNotNull(clientPublicFingerprints);
            
            SerialNumber = serialNumber;
            DeviceSignalChannelAddress = deviceSignalChannelAddress;
            DeviceSignalChannelPort = deviceSignalChannelPort;
            // The list is stored by reference rather than copied; ServerSignalChannelService
            // passes in a fresh ToList copy.
            ClientPublicFingerprints = clientPublicFingerprints;
            
            ACAPVersion = acapVersion;
        }


        public string SerialNumber { get; private set; }

        public string DeviceSignalChannelAddress { get; }

        public int DeviceSignalChannelPort { get; }

        public IList<string> ClientPublicFingerprints { get; private set; }

        public string ACAPVersion { get; }
    }
}
