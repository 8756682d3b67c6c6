/*
 * Holds upload progress values set only by the constructor and exposed read-only.
 */
namespace IxtaLin.Common.Net
{
    public class UploadProgress
    {
        /// <summary>
        /// Stored as given; the percentage is not checked against the byte counts.
        /// </summary>
        public UploadProgress(int progressPercentage, long bytesSent, long totalBytesToSend)
        {
            ProgressPercentage = progressPercentage;
            BytesSent = bytesSent;
            TotalBytesToSend = totalBytesToSend;
        }

        public long BytesSent { get; private set; }

        public long TotalBytesToSend { get; private set; }

        public int ProgressPercentage { get; private set; }
    }
}
