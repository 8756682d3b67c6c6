/*
 * Collects the raw bytes of an RTSP response header as ASCII text until the blank line that ends
 * it appears, capped at MaxSize characters. Each Append copies as much as fits and searches the
 * whole text for CRLF CRLF. When found, it parses Content-Length, trims copied bytes that lie past
 * the header and marks the buffer complete. The return value counts only the header bytes taken,
 * so the caller knows where the body starts; after completion Append takes nothing until Reset.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspHeaderBuffer
    {
        public static readonly uint MaxSize = 8192;

        private const string LineBreakText = "\r\n";

        private const string HeaderEndText = LineBreakText + LineBreakText;

        /// <summary>
        /// The dot stops at \n but not at \r, so the captured value keeps the trailing \r, which
        /// int.Parse accepts as trailing white space; only the first match is used.
        /// </summary>
        private static readonly Regex ContentLengthRegex = new Regex(@"Content-Length: (?<Value>.*)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private StringBuilder headerBuffer;

        public RtspHeaderBuffer()
        {
            Reset();
        }

        public bool IsComplete { get; private set; }

        public int ContentLength { get; private set; }

        public bool IsFull
        {
            get
            {
                // ASCII decoding yields one character per byte, so this character count equals the
                // number of bytes held.
                return headerBuffer.Length == MaxSize;
            }
        }

        public string HeaderText
        {
            get
            {
                if (!IsComplete)
                {
                    throw new InvalidOperationException("The header is not complete yet");
                }

                return headerBuffer.ToString();
            }
        }

        public void Reset()
        {
            headerBuffer = new StringBuilder();
            IsComplete = false;
            // -1 means not parsed yet; after completion the value is 0 when the header has no
            // Content-Length.
            ContentLength = -1;
        }

        public uint Append(byte[] sourceData, uint startOffset, uint stopOffset)
        {
            Parameter.RequiresNotNull(sourceData);
            Parameter.Requires(startOffset <= stopOffset, "startOffset (found {0}) must be less than or equal to stopOffset (found {1})",
                startOffset, stopOffset);
            Parameter.Requires(stopOffset <= sourceData.Length, "stopOffset (found {0}) must be less than or equal to sourceData.Length (found {1})",
                stopOffset, sourceData.Length);

            if (IsComplete || IsFull)
            {
                return 0;
            }

            var originalHeaderLength = (uint)headerBuffer.Length;
            // Example: with 8000 characters buffered and 500 bytes offered, only 192 are copied.
            var numberOfBytesToCopy = Math.Min(stopOffset - startOffset, MaxSize - (uint)headerBuffer.Length);

            headerBuffer.Append(Encoding.ASCII.GetString(sourceData, (int)startOffset, (int)numberOfBytesToCopy));
            // The whole text is searched on every call, so a CRLF CRLF split across two Append
            // calls is still found.
            var headerBufferText = headerBuffer.ToString();

            if (FindHeaderEnd(headerBufferText, out var headerLength))
            {
                ContentLength = ParseContentLength(headerBufferText);
                // Bytes after the blank line belong to the body, and removing them makes the
                // return value count header bytes only.
                TrimHeaderBuffer(headerLength);
                IsComplete = true;
            }

            // Example: the buffer held 10 characters, 50 more are copied and the header ends at
            // 40; the text is trimmed to 40 and 30 is returned.
            return (uint)headerBuffer.Length - originalHeaderLength;
        }

        private static bool FindHeaderEnd(string bufferText, out int headerLength)
        {
            headerLength = -1;
            var headerEndIndex = bufferText.IndexOf(HeaderEndText, StringComparison.Ordinal);
            if (headerEndIndex >= 0)
            {
                headerLength = headerEndIndex + HeaderEndText.Length;
                return true;
            }

            return false;
        }

        private static int ParseContentLength(string bufferText)
        {
            var rawContentLength = ContentLengthRegex.Match(bufferText).Groups["Value"].Value;
            if (!string.IsNullOrEmpty(rawContentLength))
            {
                // A non-numeric value throws FormatException out of Append.
                return int.Parse(rawContentLength, CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private void TrimHeaderBuffer(int headerLength)
        {
            if (headerBuffer.Length > headerLength)
            {
                headerBuffer.Remove(headerLength, headerBuffer.Length - headerLength);
            }
        }
    }
}
