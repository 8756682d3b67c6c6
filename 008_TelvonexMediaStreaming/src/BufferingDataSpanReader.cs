/*
 * Hands out requested byte counts as DataSpan views over a private buffer that it refills from the
 * input filter. Input must be set once, and Start must run before Read. A request that fits in the
 * buffer's space after readBufferContentIndex is served from the current buffer. Otherwise a new
 * buffer of at least minimumReadBufferLength is allocated, and any unread bytes left in the old
 * buffer come back as a first span joined to a second span from the new one. Returned spans stay
 * valid because filling only writes past readBufferEmptyIndex and reallocation creates a new
 * array.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// DataSpanReader that serves spans of data from an underlying byte collection source.
    /// </summary>
    public class BufferingDataSpanReader : IDataSpanReadFilter
    {
        private readonly ILog log = Log.Create();
        private readonly long minimumReadBufferLength;

        private IByteReadFilter input;
        private byte[] readBuffer;
        /// <summary>
        /// Start of bytes received from input but not yet handed out; the invariant is
        /// readBufferContentIndex &lt;= readBufferEmptyIndex &lt;= readBuffer.Length.
        /// </summary>
        private uint readBufferContentIndex;
        /// <summary>
        /// Position where the next input read writes.
        /// </summary>
        private uint readBufferEmptyIndex;

        /// <summary>
        /// Creates a BufferingDataSpanReader instance.
        /// </summary>
        /// <param name="minimumReadBufferLength">Minimum length of the read buffer.</param>
        public BufferingDataSpanReader(uint minimumReadBufferLength = 0)
        {
            log.Debug($"Constructing reader, buffer length: {minimumReadBufferLength}");
            this.minimumReadBufferLength = minimumReadBufferLength;
        }

        /// <summary>
        /// Set input filter.
        /// </summary>
        public IByteReadFilter Input
        {
            get
            {
                return input;
            }

            set
            {
                Parameter.RequiresNotNull(value);
                Asserter.Requires(input == null, "Input filter already set.");
                input = value;
            }
        }

        /// <summary>
        /// Bytes already pulled from input that no span has covered yet.
        /// </summary>
        private uint AvailableLength => readBufferEmptyIndex - readBufferContentIndex;

        /// <summary>
        /// Starts the filter.
        /// </summary>
        public void Start()
        {
            Asserter.Requires(input != null, "Missing input filter.");
            log.Debug("Start");
            input.Start();
            // With an empty buffer, any nonzero Read takes the allocation path.
            readBuffer = Array.Empty<byte>();
            readBufferContentIndex = 0;
            readBufferEmptyIndex = 0;
        }

        /// <summary>
        /// Read an amount of data from the filter.
        /// </summary>
        /// <param name="length">Amount of wanted data.</param>
        /// <returns>Requested amount of data.</returns>
        /// <exception cref="EndOfMediaException">No more data was available.</exception>
        public DataSpan Read(uint length)
        {
            log.Trace($"Read {length} bytes");
            Asserter.Requires(readBuffer != null, "Filter is not started.");

            // Compares against remaining capacity, not AvailableLength, so FillReadBuffer can pull
            // more data into the same buffer; e.g. a 100-byte buffer at content index 90 can still
            // serve 10 bytes.
            if (length <= readBuffer.Length - readBufferContentIndex)
            {
                return ReadSingleSpan(length);
            }

            // Nothing unread remains, so the old buffer can be replaced without splitting the
            // result.
            if (AvailableLength == 0)
            {
                AllocateReadBuffer(length);
                return ReadSingleSpan(length);
            }

            // E.g. a 100-byte buffer, content index 90, empty index 100, length 30: this span
            // covers 10 bytes and the new buffer must hold at least 20.
            var firstSpan = new ByteArraySpan(readBuffer, readBufferContentIndex, AvailableLength);

            uint remainingLength = length - AvailableLength;
            AllocateReadBuffer(remainingLength);
            FillReadBuffer(remainingLength);

            var secondSpan = new ByteArraySpan(readBuffer, readBufferContentIndex, remainingLength);
            readBufferContentIndex += remainingLength;
            return new DataSpan(new[] { firstSpan, secondSpan });
        }

        /// <summary>
        /// Gets information including name of this filter, extra details applying to this filter,
        /// identifier for this filter and array of children filters.
        /// </summary>
        /// <returns>Filter information.</returns>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(BufferingDataSpanReader),
                this.GetHashCode(),
                new System.Collections.Generic.Dictionary<string, string>
                {
                    { "minimumReadBufferLength", $"{minimumReadBufferLength}" }
                },
                new[] { Input.GetFilterInfo() });
        }

        private void AllocateReadBuffer(uint length)
        {
            readBuffer = new byte[GetAllocationSize(length)];
            readBufferContentIndex = 0;
            readBufferEmptyIndex = 0;
        }

        private DataSpan ReadSingleSpan(uint length)
        {
            FillReadBuffer(length);
            ByteArraySpan spanToReturn = new ByteArraySpan(readBuffer, readBufferContentIndex, length);
            readBufferContentIndex += length;
            return spanToReturn;
        }

        private void FillReadBuffer(uint length)
        {
            while (AvailableLength < length)
            {
                // Input may return fewer bytes than requested, so the loop repeats until enough
                // has arrived.
                uint readLength = (uint)input.Read(readBuffer, (int)readBufferEmptyIndex, readBuffer.Length - (int)readBufferEmptyIndex);
                // A zero-byte read means the input has no more data, which is raised as
                // EndOfMediaException.
                if (readLength == 0)
                {
                    readBuffer = Array.Empty<byte>();
                    throw new EndOfMediaException("No more data available.");
                }

                readBufferEmptyIndex += readLength;
            }
        }

        /// <summary>
        /// A buffer never smaller than the request is allocated, so a single fill can satisfy it.
        /// </summary>
        private long GetAllocationSize(uint requiredSize) => Math.Max(requiredSize, minimumReadBufferLength);
    }
}
