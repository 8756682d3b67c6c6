/*
 * Rebuilds one RTSP response from byte chunks: the header goes into an RtspHeaderBuffer, and a
 * positive Content-Length then sizes a body block that is filled next. Append reports how many
 * input bytes it consumed, so bytes after a finished response remain with the caller. Once
 * complete, ResponseText joins header and body as ASCII, and Response parses that text through the
 * injected reader. Reset discards both parts to start the next response.
 */
using System.Text;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspResponseBuilder
    {
        private readonly IRtspResponseReader rtspResponseReader;

        private RtspHeaderBuffer responseHeader;
        private AppendableDataBlock responseBody;
        /// <summary>
        /// Moves only from Header to Body; only Reset moves it back.
        /// </summary>
        private RtspResponsePart isWaitingFor;

        public RtspResponseBuilder(IRtspResponseReader rtspResponseReader)
        {
            this.rtspResponseReader = rtspResponseReader;

            Reset();
        }

        private enum RtspResponsePart
        {
            Header,
            Body,
        }

        public bool IsComplete
        {
            get
            {
                // The body stays null until the header reports a positive Content-Length.
                if (responseBody == null)
                {
                    // There is no body in this response.
                    return responseHeader.IsComplete;
                }

                return responseHeader.IsComplete && responseBody.IsComplete;
            }
        }

        /// <summary>
        /// Parses again on every access, and throws through ResponseText while the response is
        /// incomplete.
        /// </summary>
        public RtspResponse Response => rtspResponseReader.Parse(ResponseText);

        public string ResponseText
        {
            get
            {
                if (!IsComplete)
                {
                    throw new System.InvalidOperationException("The response is not complete yet");
                }

                var responseText = responseHeader.HeaderText;
                if (responseBody != null)
                {
                    responseText += Encoding.ASCII.GetString(responseBody.GetData());
                }

                return responseText;
            }
        }

        public void Reset()
        {
            responseHeader = new RtspHeaderBuffer();
            responseBody = null;
            isWaitingFor = RtspResponsePart.Header;
        }

        public uint Append(byte[] data, uint startOffset, uint stopOffset)
        {
            var currentOffset = startOffset;

            // The loop runs at most twice: the break after switching to Body leaves only the
            // switch, so the same call goes on to feed the remaining bytes to the body.
            while (true)
            {
                switch (isWaitingFor)
                {
                    case RtspResponsePart.Header:
                        currentOffset += responseHeader.Append(data, currentOffset, stopOffset);
                        if (responseHeader.IsComplete)
                        {
                            // A Content-Length of 0, or none at all (parsed as 0), leaves no body
                            // and the response is complete.
                            if (responseHeader.ContentLength > 0)
                            {
                                responseBody = new AppendableDataBlock((uint)responseHeader.ContentLength);
                                isWaitingFor = RtspResponsePart.Body;
                                break;
                            }

                            // The response does not have any body to wait for.
                            return currentOffset - startOffset;
                        }

                        // Check for a full buffer, but we still haven't found the end of the header.
                        if (responseHeader.IsFull)
                        {
                            // A full buffer makes every later header Append return 0, so the input
                            // could never advance; throwing ends that.
                            throw new GeneralMediaException($"Could not find end of header in {RtspHeaderBuffer.MaxSize} bytes.");
                        }

                        // The header is still open and every offered byte was taken; more data is
                        // needed.
                        return currentOffset - startOffset;

                    case RtspResponsePart.Body:
                        currentOffset += responseBody.Append(data, currentOffset, stopOffset);
                        // The count covers header and body bytes taken within this one call.
                        return currentOffset - startOffset;
                }
            }
        }
    }
}
