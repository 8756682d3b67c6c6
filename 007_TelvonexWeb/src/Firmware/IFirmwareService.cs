/*
 * Lists firmware, optionally filtered by hardware ids. It also streams a download into a caller's
 * stream, chosen by path or by id, with progress reported as a double. Initialize takes a key and
 * a base part.
 */
namespace Telvonex.Web.Firmware
{
    public interface IFirmwareService
    {
        void Initialize(string key, string basePart);

        Task<IReadOnlyList<FirmwareInfo>> GetFirmwaresAsync(CancellationToken ct);

        Task<IReadOnlyList<FirmwareInfo>> GetFirmwaresAsync(IReadOnlyList<string> hardwareIds, CancellationToken ct);

        Task DownloadFirmwareAsync(string path, Stream destination, IProgress<double> progress, CancellationToken ct, long? maxSize = null );

        Task DownloadAsync(int firmwareId, Stream destination, IProgress<double> progress, CancellationToken ct, long? maxSize = null );
    }
}
