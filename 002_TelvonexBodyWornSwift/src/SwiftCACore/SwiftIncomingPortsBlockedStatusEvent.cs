/*
 * A serializable server status event that carries an array of port numbers. Its log message lists
 * those ports joined with commas after a fixed prefix.
 */
using System;
using System.Linq;
using Telvonex.Core.Text;
using Telvonex.BodyWorn.Swift.SwiftStreaming;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    [Serializable]
    public class SwiftIncomingPortsBlockedStatusEvent: SwiftServerStatusEvent
    {
        public int[] Ports { get; set; }
        

        public override string CreateLogMessage()
        {
            var portString = string.Join(", ", Ports);
            return Txt.I(
                $"Blocked ports event with ",
                $"{nameof(Ports)} {portString}, ");
        }
    }
}
