/*
 * Splits a multipart M-JPEG byte stream into individual JPEG images. Bytes pushed through Write
 * alternate between two phases: header bytes collect in a MultipartHeaderBuffer until a
 * Content-Length and the blank line after it are found, then exactly that many bytes are gathered
 * into a block and passed to the output filter as one image. One Write may hold several parts or
 * only a fragment, and the phase carries over between calls. Output must be set once before Start,
 * which resets the parser and starts the output.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.HttpMjpegClient
{
    public class MjpegMultipartParser : IByteWriteFilter
    {
        private readonly MultipartHeaderBuffer headerBuffer;

        private IJpegImageDataWriteFilter output;
        private StreamPart isWaitingFor;
        private AppendableDataBlock nextJpegImageData;

        public MjpegMultipartParser()
        {
            isWaitingFor = StreamPart.Header;
            headerBuffer = new MultipartHeaderBuffer();
            nextJpegImageData = null;
        }

        /// <summary>
        /// Settable only once; a second assignment throws, even with the same value.
        /// </summary>
        public IJpegImageDataWriteFilter Output
        {
            get { return output; }

            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        public void Start()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            Log.Debug("Start");

            // Resetting here keeps a restart from continuing a half-parsed part.
            isWaitingFor = StreamPart.Header;
            headerBuffer.Clear();
            nextJpegImageData = null;

            output.Start();
        }

        public void Write(byte[] data)
        {
            Parameter.RequiresNotNull(data, nameof(data));

            Write(data, data.Length);
        }

        public void Write(byte[] data, int dataSize)
        {
            Parameter.RequiresNotNull(data, nameof(data));
            Parameter.Requires(dataSize >= 0);
            Parameter.Requires(dataSize <= data.Length);

            // offset counts bytes of data already consumed. E.g. a 5000-byte chunk holding a
            // 100-byte header with Content-Length 4000: the header phase takes 100, the image
            // phase takes 4000 and emits an image, and the last 900 start the next header.
            uint offset = 0;
            while (true)
            {
                switch (isWaitingFor)
                {
                    case StreamPart.Header:
                    {
                        // Append stops at the end of the header, so image bytes in the same chunk
                        // are left for the ImageData case.
                        offset += headerBuffer.Append(data, offset, (uint)dataSize);
                        Asserter.Requires(offset <= dataSize, "Invalid data offset.");

                        if (headerBuffer.IsComplete)
                        {
                            // A negative number such as -1 parsed from the header cannot size a
                            // block.
                            if (headerBuffer.ContentLength < 0)
                            {
                                throw new GeneralMediaException(
                                    $"Invalid {MultipartHeaderBuffer.ContentLengthText}" +
                                    $"{headerBuffer.ContentLength} in multipart header.");
                            }

                            nextJpegImageData = new AppendableDataBlock((uint)headerBuffer.ContentLength);
                            isWaitingFor = StreamPart.ImageData;
                        }
                        else if (headerBuffer.IsFull)
                        {
                            throw new GeneralMediaException(
                                $"No {MultipartHeaderBuffer.ContentLengthText} " +
                                $"was found within {MultipartHeaderBuffer.MaxSize} bytes.");
                        }
                        else
                        {
                            // Header incomplete and all input consumed; the next Write continues
                            // it.
                            return;
                        }
                        break;
                    }
                    case StreamPart.ImageData:
                    {
                        Asserter.Requires(nextJpegImageData != null, "nextJpegImageData is not initialized.");

                        // The block takes only the bytes it still lacks, so any remainder belongs
                        // to the next part's header.
                        offset += nextJpegImageData.Append(data, offset, (uint)dataSize);
                        if (nextJpegImageData.IsComplete)
                        {
                            output.Write(nextJpegImageData.GetData());

                            nextJpegImageData = null;

                            // The header buffer is cleared only after the image is complete, so
                            // the next part starts fresh.
                            headerBuffer.Clear();
                            isWaitingFor = StreamPart.Header;
                        }
                        else
                        {
                            return;
                        }
                        break;
                    }
                    default:
                        throw Asserter.FailException("Invalid stream part: {0}", isWaitingFor);
                }
            }
        }

        public void Stop()
        {
            Log.Debug("Stop");

            // A partially received image is not forwarded; only the output is stopped.
            output.Stop();
        }

        /// <summary>
        /// Chains to the output's info, so Output must already be set.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                name: nameof(MjpegMultipartParser),
                filterId: GetHashCode(),
                next: Output.GetFilterInfo());
        }

        private enum StreamPart
        {
            Header,
            ImageData,
        }
    }
}
