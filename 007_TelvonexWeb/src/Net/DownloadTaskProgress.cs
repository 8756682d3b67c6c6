/*
 * Immutable snapshot of a download's progress. DownloadDataTaskAsync passes percentage 0 and total
 * -1 when the response has no parsable Content-Length.
 */
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    /// <summary>
    /// The download progress of some ongoing download task.
    /// </summary>
    [PublicAPI]
    public class DownloadTaskProgress
    {
        public DownloadTaskProgress(int progressPercentage, long bytesReceived, long totalBytes)
        {
            TotalBytes = totalBytes;
            BytesReceived = bytesReceived;
            ProgressPercentage = progressPercentage;
        }

        /// <summary>
        /// Whole percent, truncated: 1,500 of 4,096 bytes gives 36.
        /// </summary>
        public int ProgressPercentage { get; private set; }

        public long BytesReceived { get; private set; }

        public long TotalBytes { get; private set; }
    }
}
