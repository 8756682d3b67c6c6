using System;
using System.Globalization;
using System.Text;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.HttpMjpegClient
{
    /// <summary>
    /// Collects one multipart part header of at most 1024 bytes. The header is complete once a
    /// Content-Length line ending in CRLF is found, followed by a blank line.
    /// </summary>
    internal class MultipartHeaderBuffer
    {
        public static readonly string ContentLengthText = "Content-Length: ";
        public static readonly int MaxSize = 1024;
        private const string LineBreakText = "\r\n";

        private readonly byte[] buffer = new byte[MaxSize];

        private uint writeOffset;
        private bool isComplete;
        private int contentLength;
        private uint headerLength;

        public MultipartHeaderBuffer()
        {
            Clear();
        }

        public bool IsComplete => isComplete;

        public int ContentLength => contentLength;

        public bool IsFull => writeOffset == buffer.Length;

        public void Clear()
        {
            writeOffset = 0;
            isComplete = false;
            // -1 marks a Content-Length that has not been parsed yet.
            contentLength = -1;
            headerLength = 0;
        }

        /// <summary>
        /// Appends data to the buffer.
        /// </summary>
        /// <param name="sourceData">Multipart binary data.</param>
        /// <param name="startOffset">The position within the source data to start append data from.</param>
        /// <param name="stopOffset">The position within the source data to stop append data at.</param>
        /// <returns>
        /// The number of bytes consumed from the source data. If the header is completed by the data,
        /// this is the number of bytes up to the beginning of the actual image data.
        /// </returns>
        public uint Append(byte[] sourceData, uint startOffset, uint stopOffset)
        {
            Parameter.Requires(
                startOffset <= stopOffset,
                "startOffset (found {0}) must be less than or equal to stopOffset (found {1})",
                startOffset,
                stopOffset);
            Parameter.Requires(
                stopOffset <= sourceData.Length,
                "stopOffset (found {0}) must be less than or equal to sourceData.Length (found {1})",
                stopOffset,
                sourceData.Length);

            // Remember where we started
            var oldOffset = writeOffset;

            // Append the canonical data
            uint dataLengthToWrite = Math.Min(stopOffset - startOffset, (uint)buffer.Length - writeOffset);
            // Bytes beyond the free space are left unconsumed. The caller then sees IsFull.
            Array.Copy(sourceData, startOffset, buffer, writeOffset, dataLengthToWrite);
            writeOffset += dataLengthToWrite;

            Update();

            if (isComplete)
            {
                // The data we appended was enough to complete the buffer. Hence, the end offset is
                // the end of the header in the data.
                return headerLength - oldOffset;
            }

            // We did not manage to complete the buffer. Hence, all data was appended and the end
            // of the appended data is the current write offset.
            return writeOffset - oldOffset;
        }

        private void Update()
        {
            if (isComplete)
            {
                return;
            }

            // The whole buffer is decoded again on each call, so a token split across chunks is
            // still found.
            var stringBuffer = Encoding.ASCII.GetString(buffer, 0, (int)writeOffset);

            // The match ignores case, but exactly one space must follow the colon.
            var contentLengthIndex = stringBuffer.IndexOf(
                ContentLengthText,
                StringComparison.OrdinalIgnoreCase);
            if (contentLengthIndex >= 0)
            {
                // Lets assume the Content-Length start directly afterwards
                var contentLengthStart = contentLengthIndex + ContentLengthText.Length;
                var contentLengthEnd = stringBuffer.IndexOf(
                    LineBreakText,
                    contentLengthStart,
                    StringComparison.Ordinal);

                // We found a matching Content-Length
                if (contentLengthEnd >= 0)
                {
                    // Make a string of the character between start and end
                    var contentLengthString = stringBuffer.Substring(contentLengthStart, contentLengthEnd - contentLengthStart);
                    // Surrounding whitespace is accepted. Other text makes int.Parse throw
                    // FormatException, and a value above int.MaxValue makes it throw
                    // OverflowException.
                    contentLength = int.Parse(contentLengthString, CultureInfo.InvariantCulture);

                    // Find the end of the header section of the multipart,
                    // called 'the boundary'. Let's assume it will be marked
                    // with a an empty line. We need this to know where the
                    // header ends.
                    var header = stringBuffer.IndexOf("\r\n\r\n", contentLengthEnd, StringComparison.Ordinal);
                    // Searching from the CRLF that ends the Content-Length line also matches when
                    // that line is the last header.
                    if (header >= 0)
                    {
                        // OK we found the blank line, so let us write down the
                        // end-of-header index for future writes.
                        headerLength = (uint)(header + (2 * LineBreakText.Length));
                        // Example: a blank line found at index 60 gives headerLength 64, the first
                        // image byte. If 30 bytes were buffered before this call, Append returns
                        // 34.
                        isComplete = true;
                    }
                }
            }
        }
    }
}
