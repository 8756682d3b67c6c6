using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Represents an output filter that serializes media frames and writes the serialized output to an underlying output filter.
    /// </summary>
    public class MediaFrameSerializer : IWriteFilter<MediaFrame>
    {
        private readonly IMediaFrameByteFormat mediaFrameByteFormat;
        private IByteWriteFilter output;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameSerializer"/> class.
        /// </summary>
        public MediaFrameSerializer()
        {
            // The byte format is resolved once at construction and reused for every frame.
            this.mediaFrameByteFormat = TypeResolver.Resolve<IMediaFrameByteFormat>();
        }

        /// <inheritdoc />
        public IByteWriteFilter Output
        {
            get
            {
                return this.output;
            }

            set
            {
                if (this.output != null)
                {
                    // Only one output may ever be assigned; a second assignment throws even if it
                    // is the same instance.
                    throw new System.InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            Log.Debug("Start");
            // Start and Stop are passed straight on; this filter keeps no state of its own between
            // runs.
            this.output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            Log.Debug("Stop");
            this.output.Stop();
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            Log.Trace(mediaItem);
            // Each frame becomes one byte array and one Write on the output, so the output sees
            // frame boundaries as write boundaries.
            var data = this.mediaFrameByteFormat.Serialize(mediaItem).ToByteArray();
            this.output.Write(data);
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            // Output is read without a null check, so this requires an output to have been set.
            return new FilterInfo(nameof(MediaFrameSerializer), this.GetHashCode(), this.Output.GetFilterInfo());
        }
    }
}
