/*
 * Manages applications on a device: listing them in two formats, starting, stopping, uploading and
 * removing them, reading and writing their XML configuration, and installing license keys. Control
 * calls report through ApplicationControlResult, uploads through ApplicationUploadResult and
 * license installs through LicenseKeyUploadResult.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace IxtaLin.Applications;

public interface IApplicationClient
{
    Task<IEnumerable<CameraApplication>> ListInstalledApplicationsAsync(BranenorDevice device, CancellationToken ct);

    Task<IEnumerable<CameraApplicationV2>> ListInstalledApplicationsV2Async(BranenorDevice device, CancellationToken ct);

    Task<ApplicationControlResult> StartApplicationAsync(BranenorDevice device, string applicationName, CancellationToken ct);

    Task<ApplicationControlResult> StopApplicationAsync(BranenorDevice device, string applicationName, CancellationToken ct);

    /// <summary>
    /// This method takes a stream factory rather than an open stream, so the caller supplies how to
    /// open the package.
    /// </summary>
    Task<ApplicationUploadResult> UploadApplicationAsync(BranenorDevice device, System.Func<Stream> applicationStreamProvider, CancellationToken ct);

    Task<ApplicationControlResult> RemoveApplicationAsync(BranenorDevice device, string applicationName, CancellationToken ct);

    /// <summary>
    /// The returned document is nullable, so callers must handle null.
    /// </summary>
    Task<XDocument?> GetApplicationConfigurationAsync(BranenorDevice device, string applicationName, CancellationToken ct);

    Task<ApplicationResult> SetApplicationConfigurationAsync(BranenorDevice device, string applicationName, XDocument configuration, CancellationToken ct);

    Task<LicenseKeyUploadResult> UploadAndInstallLicenseKeyAsync(BranenorDevice device, Stream licenseKey, string applicationName, CancellationToken ct);
}
