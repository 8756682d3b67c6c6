using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

using static Telvonex.Core.Logging.Log;

namespace Telvonex.Web.Net
{
    [UsedImplicitly]
    internal static class WebClientExtensions
    {
        public const int MaxBufferSize = 4096;

        /// <summary>
        /// Downloads data from certain a URI and writes it into provided stream.
        /// </summary>
        /// <param name="webClient">The client to download data from.</param>
        /// <param name="downloadUrl">The URL to download data from.</param>
        /// <param name="destStream">The output stream to write to.</param>
        /// <param name="downloadTaskProgressAction">The method to invoke to report progress of the task.</param>
        /// <param name="ct">A cancellation token to cancel operation before its completion.</param>
        /// <returns>A Task representing the asynchronous operation.</returns>
        public static async Task DownloadDataTaskAsync(
            this WebClient webClient,
            Uri downloadUrl,
            Stream destStream,
            Action<DownloadTaskProgress> downloadTaskProgressAction,
            CancellationToken ct)
        {
            var totalBytesRead = 0;

            using (Stream readStream = await webClient.OpenReadTaskAsync(downloadUrl))
            {
                // A missing or unparsable Content-Length is treated as unknown (-1), and progress
                // then stays at 0%.
                if (!int.TryParse(webClient.ResponseHeaders[HttpResponseHeader.ContentLength], out int contentLength))
                {
                    contentLength = -1;
                }

                var buffer = new byte[MaxBufferSize];

                while (true)
                {
                    try
                    {
                        // Cancellation is checked before each read and again before each write, so
                        // no partial buffer is written once cancellation is requested.
                        ct.ThrowIfCancellationRequested();

                        int currentBytesRead = await Task<int>.Factory.FromAsync(
                            readStream.BeginRead,
                            readStream.EndRead,
                            buffer,
                            0,
                            buffer.Length,
                            null);
                        if (currentBytesRead == 0)
                        {
                            await Task.Yield();
                            break;
                        }

                        totalBytesRead += currentBytesRead;
                        ct.ThrowIfCancellationRequested();

                        destStream.Write(buffer, 0, currentBytesRead);
                        if (downloadTaskProgressAction != null)
                        {
                            downloadTaskProgressAction(
                                new DownloadTaskProgress(
                                    contentLength <= 0 ? 0 : (int)(100L * totalBytesRead / contentLength),
                                    totalBytesRead,
                                    contentLength));
                        }
                    }
                    catch(ObjectDisposedException e)
                    {
                        // A stream that is disposed while the download runs is reported as a
                        // WebException.
                        Warn("Could not download data: {0}", e);
                        throw new WebException("Could not read or write data.", e);
                    }
                }
                // The destination is rewound so the caller can read it at once; a stream that
                // cannot seek throws here.
                destStream.Position = 0;
            }
        }
    }
}
