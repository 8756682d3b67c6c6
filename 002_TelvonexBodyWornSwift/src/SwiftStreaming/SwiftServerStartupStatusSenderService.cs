/*
 * Builds a startup status event that lists ports which could not be bound and passes it to the
 * base class's SendOnce, along with the config and broadcaster given to the base constructor. The
 * streaming listener calls ReportBlockedPorts when its HTTP listener fails to start with a sharing
 * violation.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.BodyWorn.Swift.SwiftCACore;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    public class SwiftServerStartupStatusSenderService : SwiftStatusEventSenderService, ISwiftServerStartupStatusSenderService
    {
        public SwiftServerStartupStatusSenderService(ISwiftServerStatusEventConfig serverStatusEventConfig, ISwiftUdpBroadcaster udpBroadcaster)
            : base(serverStatusEventConfig, udpBroadcaster)
        {
        }

        public void ReportBlockedPorts(IEnumerable<int> blockedPorts)
        {
            // ToArray copies the sequence once, so the event does not depend on the caller's
            // collection later.
            var portsStartupStatusEvent = new SwiftIncomingPortsBlockedStatusEvent { Ports = blockedPorts.ToArray() };
            SendOnce(portsStartupStatusEvent);
        }
    }
}
