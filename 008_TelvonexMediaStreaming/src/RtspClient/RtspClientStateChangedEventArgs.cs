/*
 * Event arguments that carry the state an RTSP client has just moved to; the value is set once in
 * the constructor.
 */
using System;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspClientStateChangedEventArgs : EventArgs
    {
        private readonly RtspClientState newState;

        public RtspClientStateChangedEventArgs(RtspClientState newState)
        {
            this.newState = newState;
        }

        public RtspClientState NewState
        {
            get { return newState; }
        }
    }
}
