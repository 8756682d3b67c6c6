using IxtaLin.Http;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.ExportRecording
{
    /// <summary>
    /// Client interface for interaction on Export Recording.
    /// </summary>
    public interface IExportRecordingClient
    {
        /// <summary>
        /// Exports the contents of a recording into mkv format.
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="options">Recording export options.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A stream that the client can read the exported recording from.</returns>
        Task<Stream> GetRecordingAsync(BranenorDevice device, ExportRecordingOptions options, CancellationToken ct);

        /// <summary>
        /// Gets the properties of exported recording. The properties might also be useful for calling
        /// export multiple times using the same start and stop time (this may vary between different
        /// recordings).
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="options">Recording export options.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A task containing <see cref="ExportCgiResult{ExportRecordingProperties}"/></returns>
        Task<ExportCgiResult<ExportRecordingProperties>> GetExportRecordingPropertiesAsync(BranenorDevice device, ExportRecordingOptions options, CancellationToken ct);

        /// <summary>
        /// Exports the contents of a recording to an external disk into mkv format.
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="options">Recording export options target disk, start and stop dates, name and etc.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A task containing <see cref="ExportCgiResult{String}"/>,Job Id</returns>
        Task<ExportCgiResult<string>> ExportRecordingToExternalDiskAsync(BranenorDevice device, ExportRecordingOptions options, CancellationToken ct);

        /// <summary>
        /// Gets the current status of an export job.
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="jobId">Export job id.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A task containing <see cref="ExportCgiResult{JobStatus}"/>,The returned status</returns>
         Task<ExportCgiResult<JobStatus>> GetStatusOfExportJobAsync(BranenorDevice device, string jobId, CancellationToken ct);
    }
}
