/*
 * Checks the export-recording client's size estimate, external export job, streamed download and
 * error results, then the recording storage client's limit handling. Each test uses a server
 * started by CameraFixture and a container from CameraFixture.Container. Export calls report
 * device errors through an Error member on their result, while the storage client throws on an
 * unknown disk.
 */
using global::IxtaLin.ExportRecording;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class ExportRecordingTests
    {
        /// <summary>
        /// Id of the recording the server holds; the device-error test uses missing in its place to
        /// get a not-found result.
        /// </summary>
        private const string Recording = "20261130_080000_C3D4_ACCC8E000001";

        [Fact]
        public async Task Estimates_an_export_and_runs_it_to_the_external_disk()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IExportRecordingClient>();
            // The requested window starts at 07:00 and ends at 08:02 UTC.
            var options = new ExportRecordingOptions(Recording, "SD_DISK", ExportFormat.Matroska, new DateTime(2026, 11, 30, 7, 0, 0, DateTimeKind.Utc), new DateTime(2026, 11, 30, 8, 2, 0, DateTimeKind.Utc));

            var properties = await client.GetExportRecordingPropertiesAsync(camera.Device(), options, CancellationToken.None);
            var job = await client.ExportRecordingToExternalDiskAsync(camera.Device(), options, CancellationToken.None);
            var status = await client.GetStatusOfExportJobAsync(camera.Device(), job.Data, CancellationToken.None);

            Assert.Null(properties.Error);
            // The reported start is 08:00, not the requested 07:00, and the expected estimate is
            // 120 × 250,000, where 120 equals the seconds from 08:00 to 08:02.
            Assert.Equal(new DateTime(2026, 11, 30, 8, 0, 0, DateTimeKind.Utc), properties.Data.StartTime);
            Assert.Equal(120 * 250_000, properties.Data.EstimatedFileSize);
            // The job is already Done at 100 percent when its status is first read, right after
            // the export call returns.
            Assert.Equal((ExternalExportStatus.Done, 100), (status.Data.Status, status.Data.Progress));
        }

        [Fact]
        public async Task Streams_the_recording_of_an_interval_as_matroska()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            // A two-second interval, from 08:01:00 to 08:01:02 UTC.
            var options = new ExportRecordingOptions(Recording, "SD_DISK", ExportFormat.Matroska, new DateTime(2026, 11, 30, 8, 1, 0, DateTimeKind.Utc), new DateTime(2026, 11, 30, 8, 1, 2, DateTimeKind.Utc));

            await using var stream = await container.Resolve<IExportRecordingClient>().GetRecordingAsync(camera.Device(), options, CancellationToken.None);
            using var video = new MemoryStream();
            await stream.CopyToAsync(video);

            // The first four bytes must match a fixed sequence, and the ASCII text of the first 64
            // bytes must contain matroska; GetString throws if fewer than 64 bytes came back.
            Assert.Equal(new byte[] { 0x1A, 0x45, 0xDF, 0xA3 }, video.ToArray()[..4]);
            Assert.Contains("matroska", System.Text.Encoding.ASCII.GetString(video.ToArray(), 0, 64));
        }

        [Fact]
        public async Task A_device_error_is_returned_with_its_code()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IExportRecordingClient>();
            // The server is set to fail external exports with ERROR_DISK_FULL before either call;
            // the property request for the unknown recording id fails separately as not found.
            camera.Server.State.Feature<ExportCgi.State>().ExternalExportError = "ERROR_DISK_FULL";

            var result = await client.GetExportRecordingPropertiesAsync(camera.Device(),
                new ExportRecordingOptions("missing", "SD_DISK", ExportFormat.Matroska, DateTime.UtcNow, null), CancellationToken.None);
            var external = await client.ExportRecordingToExternalDiskAsync(camera.Device(),
                new ExportRecordingOptions(Recording, "SD_DISK", ExportFormat.Matroska, new DateTime(2026, 11, 30, 8, 0, 0, DateTimeKind.Utc), null), CancellationToken.None);

            Assert.Equal(ExportErrorCode.RecordingNotFound, result.Error.Code);
            // The external export's error keeps the server's text unchanged as its message.
            Assert.Equal((ExportErrorCode.ErrorWhileProcessing, "ERROR_DISK_FULL"), (external.Error.Code, external.Error.Message));
        }
    }
}

namespace Telvonex.Tests.IxtaLin.Features
{
    using global::IxtaLin;
    using global::IxtaLin.Recordings.Storage;

    public class RecordingStorageTests
    {
        [Fact]
        public async Task Sets_and_reads_a_disk_storage_limit_and_reports_an_unknown_disk()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IRecordingStorageClient>();

            // Sets a limit of 2,000,000 on SD_DISK, then reads limits filtered to that disk; the
            // used size of 300,000 comes from the server's existing state, not from this call.
            var set = await client.SetRecordingStorageLimitAsync(camera.Device(), "SD_DISK", 2_000_000, CancellationToken.None);
            var limit = (await client.GetRecordingStorageLimitsAsync(camera.Device(), CancellationToken.None, "SD_DISK")).Data.Single();
            // USB_DISK is unknown to the server, and the thrown message must carry the code and
            // name 110 DiskNotFound.
            var refused = await Assert.ThrowsAsync<BranenorException>(() => client.SetRecordingStorageLimitAsync(camera.Device(), "USB_DISK", 2_000_000, CancellationToken.None));

            Assert.Equal(RecordingStorageResult.Success, set.Status);
            Assert.Equal((2_000_000L, 300_000L), (limit.Size, limit.UsedSize));
            Assert.Contains("110 DiskNotFound", refused.Message);
        }
    }
}
