/*
 * Merges small byte spans into larger writes for a downstream filter. Write breaks each incoming
 * DataSpan into its component spans. A span of at least half the threshold goes straight to the
 * output, after any buffered data. Smaller spans collect in a list until their total reaches the
 * threshold, and are then copied into one new array and written. Output must be set before Start,
 * Stop, Write or GetFilterInfo are called, and Stop flushes the buffer before it stops the output.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    ///     A filter that buffers DataSpans written to it and writes them to the output when the buffer is full.
    /// </summary>
    public class BufferingDataSpanWriter : IDataSpanWriteFilter
    {
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Buffered spans still refer to their source arrays; their bytes are copied only when
        /// FlushBufferedDataSpans merges them.
        /// </summary>
        private readonly List<ByteArraySpan> bufferedDataSpans = new();
        private readonly uint bufferThresholdSize;

        private IWriteFilter<ByteArraySpan> output;
        /// <summary>
        /// Running sum of the lengths in bufferedDataSpans, reset to zero whenever the list is
        /// cleared.
        /// </summary>
        private uint totalBufferedDataSpansSize;

        public BufferingDataSpanWriter(uint bufferThresholdSize)
        {
            log.Debug("Constructing");
            this.bufferThresholdSize = bufferThresholdSize;
        }

        /// <summary />
        public IWriteFilter<ByteArraySpan> Output
        {
            get => output;
            set
            {
                // Only the first non-null assignment is accepted; assigning null leaves the
                // property open for a later set.
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        /// <summary />
        public void Start()
        {
            log.Debug("Start");
            output.Start();
            totalBufferedDataSpansSize = 0;
        }

        /// <summary />
        public void Stop()
        {
            log.Debug("Stop");
            // A failed flush is logged and swallowed so that the output is still stopped.
            try
            {
                FlushBufferedDataSpans();
            }
            catch (MediaException e)
            {
                log.Warn($"Could not flush buffered data: {e}");
            }

            output.Stop();
        }

        /// <summary />
        public void Write(DataSpan mediaItem)
        {
            log.Trace($"Write {mediaItem.Length} bytes");
            // This resolves to the Action<ByteArraySpan> overload, so each component span of a
            // multi-span DataSpan passes separately through the private Write below.
            mediaItem.WriteTo(Write);
        }

        /// <summary />
        public void Flush()
        {
            log.Trace("Flush");
            FlushBufferedDataSpans();
        }

        /// <summary />
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("BufferingDataSpanWriter", GetHashCode(),
                new Dictionary<string, string> {{"bufferThresholdSize", $"{bufferThresholdSize}"}},
                Output.GetFilterInfo());
        }

        private void Write(ByteArraySpan byteArraySpan)
        {
            if (byteArraySpan.Length == 0)
            {
                return;
            }

            // Large spans bypass the buffer, and flushing first keeps the byte order. With a
            // threshold of 1000, a 500-byte span is written directly, while 300-byte spans are
            // buffered and flushed when the fourth brings the total to 1200. With a threshold of 0
            // or 1 the half is 0, so every non-empty span bypasses the buffer.
            if (byteArraySpan.Length >= bufferThresholdSize / 2)
            {
                FlushBufferedDataSpans();

                output.Write(byteArraySpan);
                return;
            }

            bufferedDataSpans.Add(byteArraySpan);
            totalBufferedDataSpansSize += byteArraySpan.Length;

            // If buffer size has been reached, then flush buffer
            if (totalBufferedDataSpansSize >= bufferThresholdSize)
            {
                FlushBufferedDataSpans();
            }
        }

        private void FlushBufferedDataSpans()
        {
            if (bufferedDataSpans.Count == 0)
            {
                return;
            }

            // The DataSpan wraps the list itself, so ToByteArraySpan must copy into a fresh array
            // before the list is cleared; clearing only after output.Write keeps the data buffered
            // if that write throws.
            DataSpan bufferedDataSpan = new(bufferedDataSpans);
            ByteArraySpan byteArraySpan = bufferedDataSpan.ToByteArraySpan();
            output.Write(byteArraySpan);

            bufferedDataSpans.Clear();
            totalBufferedDataSpansSize = 0;
        }
    }
}
