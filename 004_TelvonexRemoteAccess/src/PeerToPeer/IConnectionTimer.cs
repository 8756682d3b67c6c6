/*
 * A disposable timer that raises Tick at a settable Interval, with separate start and stop calls.
 */
using System;

namespace Telvonex.RemoteAccess.PeerToPeer
{
    internal interface IConnectionTimer : IDisposable
    {
        event EventHandler<EventArgs> Tick;

        TimeSpan Interval { get; set; }

        void StartTimer();

        void StopTimer();
    }
}
