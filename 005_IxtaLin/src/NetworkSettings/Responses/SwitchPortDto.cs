/*
 * Switch port number and remote addresses; without attributes, missing keys leave 0 and null
 * instead of failing.
 */
using System.Collections.Generic;

namespace IxtaLin.NetworkSettings.Responses
{
    public class SwitchPortDto
    {
        public SwitchPortDto(int portNumber, IReadOnlyList<string> remoteAddresses)
        {
            PortNumber = portNumber;
            RemoteAddresses = remoteAddresses;
        }

        public int PortNumber { get; }

        public IReadOnlyList<string> RemoteAddresses { get; }
    }
}
