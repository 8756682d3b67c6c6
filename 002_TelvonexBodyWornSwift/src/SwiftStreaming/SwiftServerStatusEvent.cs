/*
 * Base for serializable server status events; each one records its UTC creation time and supplies
 * its own log message.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System;

    [Serializable]
    public abstract class SwiftServerStatusEvent
    {
        protected SwiftServerStatusEvent()
        {
            TimestampUtc = DateTime.UtcNow;
        }

        public DateTime TimestampUtc { get; set; }

        public abstract string CreateLogMessage();
    }
}
