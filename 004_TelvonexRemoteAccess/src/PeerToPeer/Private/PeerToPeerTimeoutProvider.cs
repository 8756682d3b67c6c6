/*
 * Supplies a fixed ten-second peer-to-peer timeout, built as a new TimeSpan on each read.
 */
namespace Telvonex.RemoteAccess.PeerToPeer.Private
{
    using System;

    internal class PeerToPeerTimeoutProvider : ITimeoutProvider
    {
        private const int TimeOut = 10;
        public TimeSpan Timeout => TimeSpan.FromSeconds(TimeOut); // Timeout for P2P connection
    }
}
