using System;

namespace Telvonex.Aiv.RecordingEngineAmp
{
    /// <summary>
    /// How the engine connects, measures and buffers.
    /// </summary>
    public class RecordingEngineSettings
    {
        /// <summary>
        /// Time between two samples of each measure.
        /// </summary>
        public TimeSpan SampleInterval { get; set; } = TimeSpan.FromSeconds(1);

        /// <summary>
        /// A stream that delivers no frame within this time counts as not received.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Frames a storage may hold waiting to be written before it drops them.
        /// </summary>
        public int WriteQueueCapacity { get; set; } = 500;
    }
}
