/*
 * Writes a multipart upload body into an output stream: the boundary and part header, then the
 * source stream copied in chunks with a progress callback after each chunk, then the closing
 * boundary. The second overload writes a JSON part ahead of the stream part. Both read the source
 * from its current position to its end and use its Length, so the source must report a length.
 */
using System;
using System.IO;
using System.Threading;

namespace IxtaLin.Common.Net.Private
{
    internal static class WriteStreamContent
    {
        private const int WriteBufferSize = 4096;

        public static void WriteContent(Stream stream, Stream uploadStream, byte[] boundaryStartBytes, byte[] contentDescriptionBytes,
            byte[] boundaryEndBytes, Action<UploadProgress> uploadProgressAction, CancellationToken ct)
        {
            uploadStream.Write(boundaryStartBytes, 0, boundaryStartBytes.Length);
            uploadStream.Write(contentDescriptionBytes, 0, contentDescriptionBytes.Length);

            int bytesRead = 0;
            int totalBytesSent = 0;
            // The buffer holds at most 4096 bytes and is never larger than the stream: a 1000-byte
            // stream gets a 1000-byte buffer, while an empty stream gets a zero-length buffer, so
            // the loop never runs and no progress is reported.
            byte[] buffer = new byte[Math.Min((long) WriteBufferSize, stream.Length)];

            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                // Cancellation is checked after each read and before its write, so a cancelled
                // upload leaves a partial body with no closing boundary.
                ct.ThrowIfCancellationRequested();
                uploadStream.Write(buffer, 0, bytesRead);
                totalBytesSent += bytesRead;
                // For example, 2048 of 8192 bytes sent gives 25 percent.
                uploadProgressAction.Invoke(new UploadProgress(CalculateProgressPercentage(stream.Length, totalBytesSent), totalBytesSent, stream.Length));
            }

            uploadStream.Write(boundaryEndBytes, 0, boundaryEndBytes.Length);
        }

        public static void WriteContent(Stream stream, Stream uploadStream, byte[] boundaryStartBytes, byte[] boundaryEndBytes,
            byte[] streamContentHeaderBytes, byte[] jsonContentHeaderBytes, byte[] jsonContentBytes, Action<UploadProgress> uploadProgressAction,
            CancellationToken ct)
        {
            uploadStream.Write(boundaryStartBytes, 0, boundaryStartBytes.Length);
            // The JSON part goes first and is closed with boundaryEndBytes, which here also comes
            // before the stream part's header.
            uploadStream.Write(jsonContentHeaderBytes, 0, jsonContentHeaderBytes.Length);
            uploadStream.Write(jsonContentBytes, 0, jsonContentBytes.Length);
            uploadStream.Write(boundaryEndBytes, 0, boundaryEndBytes.Length);

            uploadStream.Write(streamContentHeaderBytes, 0, streamContentHeaderBytes.Length);
            int bytesRead = 0;
            int totalBytesSent = 0;
            byte[] buffer = new byte[Math.Min((long) WriteBufferSize, stream.Length)];

            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                ct.ThrowIfCancellationRequested();
                uploadStream.Write(buffer, 0, bytesRead);
                totalBytesSent += bytesRead;
                uploadProgressAction.Invoke(new UploadProgress(CalculateProgressPercentage(stream.Length, totalBytesSent), totalBytesSent, stream.Length));
            }

            uploadStream.Write(boundaryEndBytes, 0, boundaryEndBytes.Length);
        }

        private static int CalculateProgressPercentage(long streamLength, int totalBytesSent)
            => streamLength != 0 ? (int) (((float) totalBytesSent / streamLength) * 100F) : 0;
    }
}
