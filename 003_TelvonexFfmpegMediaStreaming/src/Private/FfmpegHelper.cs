/*
 * Turns negative FFmpeg return codes into an FfmpegMediaException carrying FFmpeg's error text
 * plus the code shown as four characters; zero and positive results pass through silently.
 */
using System;
using System.Globalization;
using System.Text;
using Telvonex.MediaStreaming.MediaExceptions;
using FFmpeg.AutoGen;

namespace Telvonex.FfmpegMediaStreaming.Private
{
    internal static class FfmpegHelper
    {
        const int MaxErrorStringLength = 256;

        public static unsafe void ThrowOnError(int result)
        {
            if (result >= 0)
            {
                return;
            }

            byte[] buffer = new byte[MaxErrorStringLength];
            fixed (byte* ptr = buffer)
            {
                ffmpeg.av_make_error_string(ptr, (ulong)buffer.Length, result);
            }

            // Decodes only up to the first zero byte, where the error string written by FFmpeg
            // ends.
            string resultAsString = Encoding.UTF8.GetString(buffer,
                0,
                Array.FindIndex(buffer, b => b == 0));

            throw new FfmpegMediaException(result, resultAsString + " (" + ToFourCc(result) + ")");
        }

        static string ToFourCc(int result)
        {
            var str = "";
            for (var i = 0; i < 4; i++)
            {
                // The code is negated and its bytes taken from low to high; control bytes appear
                // as two hex digits. Example: -1 gives bytes 01, 00, 00, 00, so the text is
                // "01000000".
                var ch = (byte)((-result >> (i * 8)) & 0xFF);
                if (char.IsControl((char)ch))
                {
                    str += ch.ToString("x2", CultureInfo.InvariantCulture);
                }
                else
                {
                    str += ((char)ch).ToString();
                }
            }

            return str;
        }
    }
}
