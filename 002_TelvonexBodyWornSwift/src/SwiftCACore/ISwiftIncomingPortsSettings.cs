/*
 * Exposes each incoming port number one by one, and also as two read-only collections: every port
 * from GetPorts and a mandatory set from GetMandatoryPorts.
 */
using System.Collections.Generic;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftIncomingPortsSettings
    {
        int MainHttpPort { get; }
        int MainTcpPort { get; }
        int SsdpWebServerPort { get; }
        int RalnonoApiWebServerPort { get; }
        int RalnonoApiMediaPort { get; }
        int LocalProxyHttpPort { get; }

        IReadOnlyCollection<int> GetPorts();
        IReadOnlyCollection<int> GetMandatoryPorts();
    }
}
