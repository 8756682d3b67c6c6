/*
 * Exercises the stream-profile, recording and disk clients against a CameraFixture server, with a
 * fresh fixture and container in every test. The tests also pin how failures surface: some device
 * errors come as BranenorProtocolException, others as a plain BranenorException, and disk
 * operations as BranenorDiskErrorCodeException carrying a DiskErrorCode. Assert.ThrowsAsync in
 * xUnit matches the exact exception type, so a derived exception would fail these checks.
 */
using global::IxtaLin;
using global::IxtaLin.Disks;
using global::IxtaLin.Recordings;
using global::IxtaLin.StreamProfiles;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class StorageTests
    {
        [Fact]
        public async Task Creates_lists_updates_and_removes_stream_profiles()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IStreamProfileClient>();
            var device = camera.Device();

            await client.CreateStreamProfileAsync(device, new StreamProfile("night", "Night", "fps=5"), CancellationToken.None);
            await client.UpdateStreamProfileAsync(device, new StreamProfile("night", "Night view", "fps=10"), CancellationToken.None);
            // The update replaces both description and parameters under the same name, and the
            // listing with an empty name array returns that one profile.
            var listed = (await client.ListStreamProfilesAsync(device, Array.Empty<string>(), CancellationToken.None)).Single();
            await client.RemoveStreamProfileAsync(device, "night", CancellationToken.None);

            Assert.Equal(("night", "Night view", "fps=10"), (listed.Name, listed.Description, listed.Parameters));
            // After removal the same listing is empty.
            Assert.Empty(await client.ListStreamProfilesAsync(device, Array.Empty<string>(), CancellationToken.None));
        }

        [Fact]
        public async Task Stream_profile_error_codes_map_to_protocol_or_device_exceptions()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IStreamProfileClient>();

            // A name containing a space is rejected as InvalidParameterValueSpecified through the
            // protocol exception.
            var invalid = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.CreateStreamProfileAsync(camera.Device(), new StreamProfile("bad name", "", ""), CancellationToken.None));
            var missing = await Assert.ThrowsAsync<BranenorException>(() => client.RemoveStreamProfileAsync(camera.Device(), "none", CancellationToken.None));

            Assert.Contains("InvalidParameterValueSpecified", invalid.Message);
            // Removing an unknown profile is a device error, so it must not arrive as the protocol
            // subtype.
            Assert.IsNotType<BranenorProtocolException>(missing);
            Assert.Contains("ProfileDoesNotExist", missing.Message);
        }

        [Fact]
        public async Task Lists_stops_and_deletes_recordings()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IRecordingClient>();
            var device = camera.Device();
            // Both sizes set below exceed the int maximum of 2,147,483,647, so reading them back
            // exactly shows that the client keeps them as long values.
            var sdDisk = camera.Server.State.Feature<StorageCgi.State>().Disks.Single();
            (sdDisk.TotalSize, sdDisk.FreeSize) = (3_900_000_000, 2_500_000_000);

            // The server holds exactly one active recording, a continuous one that is still
            // running.
            var active = (await client.ListActiveRecordingsAsync(device, CancellationToken.None)).Single();
            var eventIds = await client.ListAllEventIdsAsync(device, "SD_DISK", CancellationToken.None);
            await client.StopLocalStorageRecordingAsync(device, active.RecordingId, CancellationToken.None);
            // Stopping turns the recording Completed and gives it a stop time.
            var stopped = await client.ListRecordingAsync(device, active.RecordingId, CancellationToken.None);
            await client.DeleteLocalStorageRecordingAsync(device, active.RecordingId, CancellationToken.None);
            var left = await client.ListLocalStorageRecordingsAsync(device, CancellationToken.None);
            var disk = (await client.ListLocalStorageDisksAsync(device, CancellationToken.None)).Single();

            Assert.Equal((RecordingStatus.Recording, RecordingType.Continuous), (active.Status, active.RecordingType));
            Assert.Equal(new[] { "motion-1" }, eventIds);
            Assert.Equal(RecordingStatus.Completed, stopped.Status);
            Assert.NotNull(stopped.StopTime);
            // After the active recording is deleted, exactly one stored recording is left, the one
            // with this fixed id.
            Assert.Equal("20261130_080000_C3D4_ACCC8E000001", Assert.Single(left).BranenorRecordingId);
            Assert.Equal(("SD_DISK", LocalDiskConnectionStatus.Ok, "S0"), (disk.Id, disk.Status, disk.Group));
            Assert.Equal(3_900_000_000L, disk.TotalSize);
            Assert.Equal(2_500_000_000L, disk.FreeSize);
            // Stopping an id the server does not know fails as a protocol error.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.StopLocalStorageRecordingAsync(device, "no-such-recording", CancellationToken.None));
        }

        [Fact]
        public async Task Lists_unmounts_mounts_and_formats_a_disk_through_its_jobs()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IDiskClient>();
            var device = camera.Device();

            var disk = (await client.ListDisksAsync(device, CancellationToken.None)).Single();
            await client.UnmountDiskAsync(device, disk.Id, CancellationToken.None);
            var unmounted = (await client.ListDisksAsync(device, CancellationToken.None)).Single();
            await client.MountDiskAsync(device, disk.Id, CancellationToken.None);
            var progress = new List<int>();
            // Formats to vfat with a 30-second timeout; progress.Add collects each reported
            // percentage, and the server reports only the final 100.
            await client.FormatDiskAsync(device, disk.Id, DiskFileSystem.Vfat, TimeSpan.FromSeconds(30), progress.Add, CancellationToken.None);
            var formatted = (await client.ListDisksAsync(device, CancellationToken.None)).Single();

            Assert.Equal(("SD_DISK", DiskFileSystem.Ext4, DiskStatus.Ok), (disk.Id, disk.FileSystem, disk.Status));
            // Unmounting shows up as Disconnected in the next listing, and the disk is mounted
            // again before formatting.
            Assert.Equal(DiskStatus.Disconnected, unmounted.Status);
            Assert.Equal(new[] { 100 }, progress);
            Assert.Equal(DiskFileSystem.Vfat, formatted.FileSystem);
            // Mounting an unknown disk throws exactly BranenorException.
            await Assert.ThrowsAsync<BranenorException>(() => client.MountDiskAsync(device, "NO_DISK", CancellationToken.None));
        }

        [Fact]
        public async Task Encrypts_a_disk_changes_its_passphrase_and_sets_the_clean_up_age()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IDiskClient>();
            var device = camera.Device();

            await client.EnableEncryptionAsync(device, "SD_DISK", "first", CancellationToken.None);
            // The repeated enable fails, so the passphrase stays first, which is why the later
            // change passes first as the old value.
            var again = await Assert.ThrowsAsync<BranenorDiskErrorCodeException>(() => client.EnableEncryptionAsync(device, "SD_DISK", "second", CancellationToken.None));
            // A wrong old passphrase is refused before the correct change is made.
            var wrongOld = await Assert.ThrowsAsync<BranenorDiskErrorCodeException>(() => client.ChangeEncryptionPassphraseAsync(device, "SD_DISK", "wrong", "second", CancellationToken.None));
            await client.ChangeEncryptionPassphraseAsync(device, "SD_DISK", "first", "second", CancellationToken.None);
            await client.UpdateCleanupMaxAgeAsync(device, "SD_DISK", 30, CancellationToken.None);
            var disk = (await client.ListDisksAsync(device, CancellationToken.None)).Single();

            Assert.Equal(DiskErrorCode.EncryptionAlreadyEnabled, again.ErrorCode);
            Assert.Equal(DiskErrorCode.PassphraseDoesNotMatch, wrongOld.ErrorCode);
            // The listing reflects both the enabled encryption and the clean-up age of 30 set
            // above.
            Assert.Equal((true, 30), (disk.IsEncryptionEnabled, disk.CleanupMaxAge));
        }

        [Fact]
        public async Task Sets_the_file_system_a_disk_requires()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IDiskClient>();
            var device = camera.Device();

            await client.SetRequiredFileSystemAsync(device, "SD_DISK", RequiredFileSystem.Vfat, CancellationToken.None);
            var disk = (await client.ListDisksAsync(device, CancellationToken.None)).Single();
            // An unknown disk id comes back as InvalidDiskId through the disk error exception.
            var unknown = await Assert.ThrowsAsync<BranenorDiskErrorCodeException>(() => client.SetRequiredFileSystemAsync(device, "NO_DISK", RequiredFileSystem.Ext4, CancellationToken.None));

            Assert.Equal(RequiredFileSystem.Vfat, disk.RequiredFileSystem);
            Assert.Equal(DiskErrorCode.InvalidDiskId, unknown.ErrorCode);
        }

        [Fact]
        public async Task Reads_a_disk_capabilities_and_health()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IDiskClient>();

            var capabilities = await client.GetCapabilitiesAsync(camera.Device(), "SD_DISK", CancellationToken.None);
            var health = (await client.GetDiskHealthAsync(camera.Device(), CancellationToken.None)).Single();

            Assert.True(capabilities.IsEncryptionSupported);
            Assert.Equal(new[] { DiskFileSystem.Ext4, DiskFileSystem.Vfat }, capabilities.FileSystemCapabilities.Select(f => f.FileSystem));
            // The health values are compared with the server's fixed readings for its single disk.
            Assert.Equal(("SD_DISK", 3, 41, 97), (health.DiskId, health.Wear, health.Temperature, health.OverallHealth));
        }
    }
}
