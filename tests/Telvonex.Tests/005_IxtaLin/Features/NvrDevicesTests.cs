/*
 * Tests the recorder storage device and disk clients against the camera fixture. The first test
 * registers a device, adds a share and enables events. It then shows that deletion is refused
 * while the share exists and succeeds once the share is removed. These outcomes come back as
 * NvrDeviceResult values rather than exceptions. The second test reads disk information and SMART
 * health.
 */
using global::IxtaLin;
using global::IxtaLin.Nvr.Disk;
using global::IxtaLin.Nvr.Event;
using global::IxtaLin.Nvr.Storage;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class NvrDevicesTests
    {
        [Fact]
        public async Task Registers_a_device_with_a_share_and_events_and_refuses_to_delete_it_while_shared()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var storage = container.Resolve<IStorageClient>();
            var device = camera.Device();

            var created = await storage.CreateStorageDeviceAsync(device, "ACCC8E000007", "Gate", CancellationToken.None);
            // A malformed identifier yields an InvalidMac result value instead of an exception.
            var invalid = await storage.CreateStorageDeviceAsync(device, "not-a-mac", "x", CancellationToken.None);
            var share = await storage.AddShareAsync(device, "ACCC8E000007", "Gate share", "secret", 2048, CancellationToken.None);
            await container.Resolve<IEventsEnabledClient>().SetEventsEnabledAsync(device, "ACCC8E000007", CancellationToken.None);
            // The events flag is read straight from the fixture's feature state, because no client
            // call in this test reads it back.
            bool eventsEnabled = camera.Server.State.Feature<NvrDevicesCgi.State>().Devices["ACCC8E000007"].EventsEnabled;
            // The share added above still exists, so the expected result is ServicesConnected and
            // the device stays registered.
            var whileShared = await storage.DeleteStorageDeviceAsync(device, "ACCC8E000007", CancellationToken.None);
            // The share is listed before it is removed so that its quota and description can still
            // be checked.
            var listedShare = (await storage.ListSharesAsync(device, CancellationToken.None)).Single();
            await storage.RemoveShareAsync(device, "ACCC8E000007", CancellationToken.None);
            var deleted = await storage.DeleteStorageDeviceAsync(device, "ACCC8E000007", CancellationToken.None);

            Assert.Equal((NvrDeviceResult.Success, NvrDeviceResult.InvalidMac), (created, invalid));
            Assert.Equal(@"\\nvr\ACCC8E000007", share.SharePath);
            Assert.True(eventsEnabled);
            Assert.Equal(NvrDeviceResult.ServicesConnected, whileShared);
            Assert.Equal((2048u, "Gate share"), (listedShare.QuotaSizeMB, listedShare.Description));
            Assert.Equal(NvrDeviceResult.Success, deleted);
            // With the share removed, the second delete succeeds, and the device list must now be
            // empty.
            Assert.Empty(await storage.ListStorageDevicesAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_recorder_disk_information_and_health()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();

            var information = await container.Resolve<IDiskInformationClient>().GetDiskInformationAsync(camera.Device(), CancellationToken.None);
            var health = await container.Resolve<IDiskSmartStatusClient>().GetDiskSmartStatusAsync(camera.Device(), CancellationToken.None);

            Assert.Equal(("Stand-in HDD", 4000000u, "ext4"), (information.Model, information.TotalCapacity, information.FileSystem));
            Assert.Equal((true, 38), (health.SmartDiskStatus, health.DiskTemperature));
        }
    }
}
