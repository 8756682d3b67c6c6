using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Aiv.Windows.Facades
{
    /// <summary>
    /// Public entry point for starting, aborting and reporting the automatic recording checks.
    /// </summary>
    public interface IAivService
    {
        event EventHandler<AivTestStatus> StatusChanged;

        /// <summary>
        /// Start Automatic Image Verification.
        /// </summary>
        /// <param name="config">Test configuration.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Test as passed or failed.</returns>
        Task<bool> StartTestAsync(AivConfig config, CancellationToken ct);

        /// <summary>
        /// Abort Automatic Image Verification.
        /// </summary>
        /// <returns>True if the cancellation succeeded.</returns>
        Task<bool> AbortTestAsync();

        /// <summary>
        /// Gets current test state.
        /// </summary>
        /// <returns>Test state.</returns>
        Task<AivTestStatus> GetStatusAsync();

        /// <summary>
        /// Restore Exposure setting after a crash.
        /// </summary>
        /// <param name="config">Test configuration.</param>
        /// <returns>True if succeeded.</returns>
        Task<bool> RestoreExposureAfterCrashAsync(IReadOnlyList<AivDeviceSettings> config);

        /// <summary>
        /// Generate stream report as an XML-file.
        /// </summary>
        /// <returns>File name.</returns>
        Task<string> GetReportAsync();

        /// <summary>
        /// Generates the report as a HTML file.
        /// </summary>
        /// <param name="reportAssetsParentPath">The report assets parent path.</param>
        /// <returns>MemoryStream containing the HTML report.</returns>
        Task<MemoryStream> GetReportAsHtmlAsync(string reportAssetsParentPath);
    }
}
