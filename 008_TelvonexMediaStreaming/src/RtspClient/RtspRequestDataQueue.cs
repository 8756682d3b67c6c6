/*
 * Bounded FIFO of pending requests: Enqueue adds at the tail and then drops from the head until
 * the count fits the capacity.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspRequestDataQueue : Queue<RtspRequestData>
    {
        private readonly int capacity;

        public RtspRequestDataQueue(int capacity)
        {
            this.capacity = capacity;
        }

        /// <summary>
        /// This hides, not overrides, the base method, so only calls made through this type apply
        /// the limit.
        /// </summary>
        public new void Enqueue(RtspRequestData requestData)
        {
            base.Enqueue(requestData);

            while (Count > capacity)
            {
                Dequeue();
            }
        }
    }
}
