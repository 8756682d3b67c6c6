/*
 * Turns a byte stream into MediaFrame objects and passes each one to a downstream write filter.
 * Bytes first fill a fixed-size header block, the header gives the payload length, and bytes then
 * fill a payload block of that length. When the payload is complete, the header and payload are
 * parsed into a frame and written out. Partial blocks and the current state persist between Write
 * calls, so a frame may span chunks or share one with other frames. The output must be set and
 * Start called before writing, and Start and Stop are forwarded to the output.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Deserializes data and filters captured data as MediaFrames to the output filter.
    /// </summary>
    public class MediaFrameDeserializer : IByteWriteFilter
    {
        /// <summary>
        /// Supplies the header size and the parsing of header and payload bytes; it is resolved
        /// once, in the constructor.
        /// </summary>
        private readonly IMediaFrameByteFormat mediaFrameByteFormat;

        private IWriteFilter<MediaFrame> output;
        private AppendableDataBlock frameHeaderBuffer;
        private AppendableDataBlock mediaDataBuffer;
        private StreamPart isWaitingFor;

        public MediaFrameDeserializer()
        {
            this.mediaFrameByteFormat = TypeResolver.Resolve<IMediaFrameByteFormat>();
        }

        public IWriteFilter<MediaFrame> Output
        {
            get { return this.output; }
            set
            {
                // Once a non-null output is set, any further assignment throws, so the downstream
                // filter cannot be swapped mid-stream.
                if (this.output != null)
                    throw new InvalidOperationException("Output filter already set.");

                this.output = value;
            }
        }

        #region IBaseFilter

        public void Start()
        {
            if (this.output == null)
                throw new InvalidOperationException("Missing output filter.");

            Log.Debug("Start");

            // Recreating the header block and resetting the state here drops any partial frame
            // left from an earlier run, and Write relies on both being set.
            this.frameHeaderBuffer = new AppendableDataBlock(this.mediaFrameByteFormat.NumberHeaderBytes);
            this.isWaitingFor = StreamPart.FrameHeader;

            this.output.Start();
        }

        public void Stop()
        {
            Log.Debug("Stop");

            this.output.Stop();
        }

        #endregion

        #region IByteWriteFilter

        public void Write(byte[] data)
        {
            // parameter validation
            Parameter.RequiresNotNull(data);

            this.WriteInternal(data, (uint)data.Length);
        }

        public void Write(byte[] data, int dataSize)
        {
            // parameter validation
            Parameter.RequiresNotNull(data);
            // This is checked before the cast to uint below, so a negative size cannot wrap to a
            // huge length; only the first dataSize bytes are consumed.
            Parameter.Requires(dataSize >= 0);
            Parameter.Requires(dataSize <= data.Length, "dataSize: {0}, data.Length: {1}", dataSize, data.Length);

            this.WriteInternal(data, (uint)dataSize);
        }

        #endregion

        #region private

        private void WriteInternal(byte[] buffer, uint dataLength)
        {
            uint bufferOffset = 0;
            // Each pass moves bytes into whichever block is pending. For example, with a 4-byte
            // header and a 10-byte payload, a 6-byte chunk completes the header and puts 2 bytes
            // in the payload block. The next chunk then resumes in the MediaData state.
            while (bufferOffset < dataLength)
            {
                switch (this.isWaitingFor)
                {
                    case StreamPart.FrameHeader:
                        bufferOffset += this.frameHeaderBuffer.Append(buffer, bufferOffset, dataLength);

                        if (this.frameHeaderBuffer.IsComplete)
                        {
                            var mediaFrameLength = this.mediaFrameByteFormat.ParseMediaDataLength(this.frameHeaderBuffer.GetData());
                            // A fresh payload block is sized for each frame from the length parsed
                            // out of its header.
                            this.mediaDataBuffer = new AppendableDataBlock(mediaFrameLength);
                            this.isWaitingFor = StreamPart.MediaData;
                        }
                        break;
                    case StreamPart.MediaData:
                        bufferOffset += this.mediaDataBuffer.Append(buffer, bufferOffset, dataLength);

                        if (this.mediaDataBuffer.IsComplete)
                        {
                            // The header block is still read here, which is why it is reset only
                            // after the frame is parsed.
                            var mediaFrame = this.mediaFrameByteFormat.ParseMediaFrame(this.frameHeaderBuffer.GetData(), mediaDataBuffer.GetData());
                            this.output.Write(mediaFrame);

                            // Resetting the header and switching the state lets the rest of the
                            // same chunk start the next frame's header.
                            this.frameHeaderBuffer.Reset();
                            this.isWaitingFor = StreamPart.FrameHeader;
                        }
                        break;
                }
            }
        }

        private enum StreamPart
        {
            FrameHeader,
            MediaData
        }

        #endregion
    }
}
