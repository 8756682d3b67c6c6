using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Image
{
    /// <summary>
    /// Fetches a still JPEG image from a video source.
    /// </summary>
    public interface IImageClient
    {
        /// <summary>
        /// Get a snapshot of the video stream from the BRANENOR device.
        /// </summary>
        Task<byte[]> GetSnapshotAsync
            (BranenorVideoSource device, SnapshotOptions snapshotsOptions, CancellationToken ct);
    }
}
