/*
 * Accepts a sequence of blocked port numbers to report and returns nothing.
 */
using System.Collections.Generic;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftServerStartupStatusSenderService
    {
        void ReportBlockedPorts(IEnumerable<int> blockedPorts);
    }
}
