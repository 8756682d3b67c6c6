/*
 * Builds the multipart body for uploads. An optional JSON part comes first, then the data stream
 * as a part named "file". The custom content type copies the stream in fixed-size chunks and calls
 * the progress callback after each chunk.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// Builds the multipart upload body: an optional JSON part, then the stream as the "file" part,
    /// reporting progress as the stream is sent.
    /// </summary>
    internal class BranenorUploadHelper : IBranenorUploadHelper
    {
        public MultipartFormDataContent CreateMultiPartFormDataContent(Stream stream, Action<UploadProgress> uploadProgressAction, string jsonContent)
        {
            var content = new MultipartFormDataContent();
            if (!string.IsNullOrEmpty(jsonContent))
            {
                // An empty or null JSON string adds no part at all.
                content.Add(new StringContent(jsonContent, Encoding.UTF8, "application/json"));
            }

            var streamContent = new ProgressStreamContent(stream, uploadProgressAction);
            streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            content.Add(streamContent, "file", "datafile.bin");
            return content;
        }

        private sealed class ProgressStreamContent : HttpContent
        {
            private const int BufferSize = 4096;
            private readonly Stream stream;
            private readonly Action<UploadProgress> uploadProgressAction;
            private readonly long start;

            public ProgressStreamContent(Stream stream, Action<UploadProgress> uploadProgressAction)
            {
                this.stream = stream;
                this.uploadProgressAction = uploadProgressAction;
                // The start position is fixed here, so every serialization rewinds to it and a
                // resend sends the same bytes. A stream that cannot seek cannot be rewound.
                start = stream.CanSeek ? stream.Position : 0;
            }

            protected override async Task SerializeToStreamAsync(Stream target, TransportContext context)
            {
                if (stream.CanSeek)
                {
                    stream.Position = start;
                }

                // A stream that cannot seek has an unknown total of 0, and its percentage stays 0.
                long total = stream.CanSeek ? stream.Length - start : 0;
                long sent = 0;
                var buffer = new byte[BufferSize];
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    await target.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                    sent += read;
                    // The callback must not be null. Example: with 10000 bytes, the first
                    // 4096-byte chunk reports 409600 / 10000 = 40 percent, since integer division
                    // truncates 40.96.
                    uploadProgressAction(new UploadProgress(total > 0 ? (int)(sent * 100 / total) : 0, sent, total));
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                // Reporting no length lets HttpClient send the part without a known size, using
                // chunked transfer.
                length = stream.CanSeek ? stream.Length - start : -1;
                return stream.CanSeek;
            }
        }
    }
}
