/*
 * Supplies a single TimeSpan timeout value.
 */
using System;

namespace Telvonex.RemoteAccess.PeerToPeer
{
    internal interface ITimeoutProvider
    {
        TimeSpan Timeout { get; }
    }
}
