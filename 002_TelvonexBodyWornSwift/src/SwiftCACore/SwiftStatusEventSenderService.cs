using System.Collections.Generic;
using Telvonex.BodyWorn.Swift.SwiftStreaming;
using Telvonex.Core.Logging;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    /// <summary>
    /// Sends server status events over UDP to the port of <see cref="ISwiftServerStatusEventConfig"/>. SendOnce sends
    /// an event only if an event of the same text was not sent before by this instance.
    /// </summary>
    public abstract class SwiftStatusEventSenderService
    {
        private readonly ISwiftUdpBroadcaster udpBroadcaster;
        private readonly HashSet<string> sentEvents = new HashSet<string>();

        protected SwiftStatusEventSenderService(ISwiftServerStatusEventConfig serverStatusEventConfig, ISwiftUdpBroadcaster udpBroadcaster)
        {
            this.udpBroadcaster = udpBroadcaster;
            udpBroadcaster.Init(serverStatusEventConfig.UdpPort);
        }

        protected void SendOnce(SwiftServerStatusEvent statusEvent)
        {
            var logMessage = statusEvent.CreateLogMessage();
            lock (sentEvents)
            {
                if (!sentEvents.Add(logMessage))
                {
                    return;
                }
            }

            Log.Info($"Sending server status event: {logMessage}");
            udpBroadcaster.Send(statusEvent);
        }
    }
}
