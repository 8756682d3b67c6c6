/*
 * Turns a byte input filter into reads of an exact length, each returned as a DataSpan made of one
 * or more ByteArraySpan slices. Input is set once, and Start starts it and creates the empty
 * leftover span and the first read buffer. Bytes read past a request stay in bufferedSpan and are
 * served first on the next Read. Returned spans point into the shared read buffer, so new input is
 * only written past dataArrayIndex, and a fresh array replaces the old one once more than half of
 * it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using JetBrains.Annotations;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    ///     Reads data spans from an input byte filter.
    /// </summary>
    [PublicAPI]
    public class DataSpanReader : IDataSpanReadFilter
    {
        /// <summary>
        /// 16 KiB; the size of each read buffer when no length is given.
        /// </summary>
        private const long DefaultReadBufferLength = 16 * 1024;

        private readonly long readBufferLength;

        private IByteReadFilter input;

        private ByteArraySpan bufferedSpan;
        private byte[] dataArray;
        /// <summary>
        /// Offset of the first unused byte in dataArray; reads append from here so bytes already
        /// handed out in spans are not overwritten.
        /// </summary>
        private uint dataArrayIndex;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="readBufferLength">
        ///     The read size. A buffer of this size will be allocated when reading from the input filter.
        /// </param>
        public DataSpanReader(long readBufferLength = DefaultReadBufferLength)
        {
            Log.Debug($"Constructing reader, buffer length: {readBufferLength}");
            this.readBufferLength = readBufferLength;
        }

        /// <summary>
        ///     Get and set the input filter.
        /// </summary>
        public IByteReadFilter Input
        {
            get => input;
            set
            {
                if (input != null)
                {
                    throw new InvalidOperationException("Input filter already set.");
                }

                input = value;
            }
        }

        /// <summary>
        ///     Start the reader
        /// </summary>
        public void Start()
        {
            if (input == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            Log.Debug(nameof(Start));
            input.Start();

            bufferedSpan = new ByteArraySpan();
            AllocateDataArray();
        }

        /// <inheritdoc cref="IDataSpanReadFilter.Read(uint)"/>
        public DataSpan Read(uint length)
        {
            Log.Trace($"Read {length} bytes");
            Asserter.Requires(dataArray != null, "Filter is not started.");

            // Enough leftover bytes: the request is served from bufferedSpan alone, without
            // reading input.
            if (bufferedSpan.Length >= length)
            {
                return SplitAndUpdateBufferedSpan(length, bufferedSpan);
            }

            return ReadMoreInput(length);
        }

        /// <inheritdoc cref="IBaseFilter.GetFilterInfo"/>
        public FilterInfo GetFilterInfo()
        {
            return
                new FilterInfo(
                    nameof(DataSpanReader),
                    GetHashCode(),
                    new Dictionary<string, string> {{nameof(readBufferLength), $"{readBufferLength}"}},
                    Input.GetFilterInfo());
        }

        private DataSpan ReadMoreInput(uint requestedLength)
        {
            var bufferedSpans = new List<ByteArraySpan>();
            uint totalBufferLength = 0;

            if (bufferedSpan.Length > 0)
            {
                bufferedSpans.Add(bufferedSpan);
                totalBufferLength += bufferedSpan.Length;
            }

            // Each pass reads at most the free tail of dataArray, so a large request takes several
            // reads, each added as its own span.
            while (totalBufferLength < requestedLength)
            {
                var bytesRead = ReadFromInput(bufferedSpans);
                totalBufferLength += bytesRead;
            }

            UpdateLastSpan(requestedLength, bufferedSpans, totalBufferLength);

            return new DataSpan(bufferedSpans);
        }

        private uint ReadFromInput(List<ByteArraySpan> bufferedSpans)
        {
            var bytesRead = (uint) input.Read(dataArray, (int)dataArrayIndex, dataArray.Length - (int)dataArrayIndex);

            if (bytesRead == 0)
            {
                // At end of input the leftover is dropped and the spans gathered for this request
                // are discarded along with it.
                bufferedSpan = new ByteArraySpan();
                throw new EndOfMediaException("No more data available.");
            }

            bufferedSpans.Add(new ByteArraySpan(dataArray, dataArrayIndex, bytesRead));
            dataArrayIndex += bytesRead;

            // Later reads go into a new array, while spans already created keep referencing the
            // old one; the free tail is then at least half the buffer.
            if (dataArrayIndex > dataArray.LongLength / 2)
            {
                AllocateDataArray();
            }

            return bytesRead;
        }

        private void UpdateLastSpan(uint requestedLength, IList<ByteArraySpan> bufferedSpans, uint totalBufferLength)
        {
            // Last span that may include buffered span as well.
            var lastSpan = bufferedSpans.Last();
            // Bytes needed from the last span. Example: 3 leftover bytes, request 10, reads of 4
            // and 6 give a total of 13; length = 10 - (13 - 6) = 3, and the other 3 bytes become
            // the new leftover.
            var length = requestedLength - (totalBufferLength - lastSpan.Length);

            var slicedLastSpan = SplitAndUpdateBufferedSpan(length, lastSpan);
            bufferedSpans[bufferedSpans.Count - 1] = slicedLastSpan;
        }

        private void AllocateDataArray()
        {
            dataArray = new byte[readBufferLength];
            dataArrayIndex = 0;
        }

        private ByteArraySpan SplitAndUpdateBufferedSpan(uint length, ByteArraySpan inputSpan)
        {
            // The head up to length is returned and the tail replaces bufferedSpan.
            var slice = inputSpan.Slice(0, length);

            //Update unused buffer.
            bufferedSpan = inputSpan.Slice(length, inputSpan.Length - length);

            return slice;
        }
    }
}
