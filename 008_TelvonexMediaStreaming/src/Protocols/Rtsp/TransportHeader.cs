/*
 * Reads the interleaved channel pair from a Transport header value. It fails with
 * RtspMediaException when the header is missing or the pair is not made of numbers.
 */
using System.Globalization;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// The Transport header of a SETUP response; what the client reads of it is the interleaved
    /// channel pair ("interleaved=0-1").
    /// </summary>
    internal class TransportHeader
    {
        private TransportHeader(byte? interleavedFirst, byte? interleavedLast)
        {
            InterleavedFirst = interleavedFirst;
            InterleavedLast = interleavedLast;
        }

        public byte? InterleavedFirst { get; }

        public byte? InterleavedLast { get; }

        public static TransportHeader Parse(string text)
        {
            if (text == null)
            {
                throw new RtspMediaException("Missing Transport header.");
            }

            // Parts are split on ';' and only the first "interleaved=" part counts, matched
            // without regard to case. A header with no such part yields null channels.
            foreach (var part in text.Split(';'))
            {
                var trimmed = part.Trim();
                if (trimmed.StartsWith("interleaved=", StringComparison.OrdinalIgnoreCase))
                {
                    // "interleaved=0-1" gives channels 0 and 1. "interleaved=4", with no second
                    // number, gives 4 and 5, because the last channel defaults to the first plus
                    // one. Each number must parse as a byte, 0 to 255.
                    var channels = trimmed.Substring("interleaved=".Length).Split('-');
                    if (!byte.TryParse(channels[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var first))
                    {
                        throw new RtspMediaException($"Invalid Transport header: {text}");
                    }

                    byte last = (byte)(first + 1);
                    if (channels.Length > 1 && !byte.TryParse(channels[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out last))
                    {
                        throw new RtspMediaException($"Invalid Transport header: {text}");
                    }

                    // Both channels are set here together, so whenever InterleavedFirst has a
                    // value, InterleavedLast has one too.
                    return new TransportHeader(first, last);
                }
            }

            return new TransportHeader(null, null);
        }
    }
}
