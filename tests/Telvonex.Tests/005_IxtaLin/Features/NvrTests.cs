/*
 * Exercises the recorder info, IPv6, storage volume and external device clients against the camera
 * fixture. Each test resolves its client from a fresh container. Replies are compared either with
 * the fixture's fixed values or with what the test wrote earlier. Operations on missing items must
 * throw BranenorException, and where asserted, the message holds the error name. The external
 * device tests cover full and minimal create requests, the per-device events flag, deletion and
 * the CA certificate list.
 */
using global::IxtaLin;
using global::IxtaLin.Nvr.ExternalDevice;
using global::IxtaLin.Nvr.Info;
using global::IxtaLin.Nvr.Ipv6;
using global::IxtaLin.Nvr.Storage;
using global::IxtaLin.Nvr.Storage.Volume;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class NvrTests
    {
        [Fact]
        public async Task Reads_the_recorder_identity_and_capabilities()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IInfoClient>();

            var capabilities = await client.GetCapabilitiesAsync(camera.Device(), CancellationToken.None);

            // The three calls are awaited in order inside one tuple, so all three results can be
            // compared with the expected triple in a single assertion.
            Assert.Equal(("10.12.1", "ACCC8E000001", "7A1"), (await client.GetFirmwareVersionAsync(camera.Device(), CancellationToken.None), await client.GetSerialAsync(camera.Device(), CancellationToken.None), await client.GetHardwareIdAsync(camera.Device(), CancellationToken.None)));
            Assert.Equal((16, 8000), (capabilities.MaxDevices, capabilities.StorageCapacityInMB));
        }

        [Fact]
        public async Task Enables_ipv6_and_reads_the_link_local_address()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IIpv6Client>();

            // Reading the status before enabling shows the fixture starts with IPv6 off, so the
            // change seen afterwards comes from the enable call.
            var before = await client.GetIpv6InfoAsync(camera.Device(), CancellationToken.None);
            bool enabled = await client.EnableIpv6Async(camera.Device(), CancellationToken.None);
            var after = await client.GetIpv6InfoAsync(camera.Device(), CancellationToken.None);

            Assert.Equal(NvrIpv6Status.Disabled, before.Ipv6Status);
            Assert.True(enabled);
            // After enabling, the info must report a link-local address as well as the enabled
            // status.
            Assert.Equal((NvrIpv6Status.Enabled, "fe80::aacc:8eff:fe00:1"), (after.Ipv6Status, after.Ipv6Address));
        }

        [Fact]
        public async Task Creates_updates_lists_and_deletes_storage_volumes()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IStorageVolumeClient>();
            var device = camera.Device();

            var created = await client.CreateStorageVolumeAsync(device, "S1", 14, CancellationToken.None);
            // The update lowers the max age from 14 to 7. A listing that still showed the create
            // value would fail the assertion below.
            await client.UpdateStorageVolumeAsync(device, "S1", 7, CancellationToken.None);
            var listed = await client.ListStorageVolumesAsync(device, CancellationToken.None);
            await client.DeleteStorageVolumeAsync(device, "S1", CancellationToken.None);
            // The volume was deleted just above, so a second delete must fail with
            // VolumeDoesNotExist in the message.
            var missing = await Assert.ThrowsAsync<BranenorException>(() => client.DeleteStorageVolumeAsync(device, "S1", CancellationToken.None));

            Assert.Equal(NvrDiskResult.Success, created.Status);
            Assert.Equal(7, listed.Data.Single(v => v.StorageId == "S1").MaxAge);
            Assert.Contains("VolumeDoesNotExist", missing.Message);
        }

        [Fact]
        public async Task Adds_an_external_device_and_switches_its_events_on()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IExternalDeviceClientV2>();
            var device = camera.Device();

            await client.CreateDeviceAsync(device, new CreateExternalDeviceRequest("cam-7", "ACCC8E000007", "Gate", "192.0.2.7", "root", "pass", RtpProtocol.Rtsph, CertificateValidation.Limited, 80), CancellationToken.None);
            // The second device is created with only an id and an address, so the other request
            // fields keep their defaults. Its events are never switched on and must read as false.
            await client.CreateDeviceAsync(device, new CreateExternalDeviceRequest("cam-8", address: "192.0.2.8"), CancellationToken.None);
            await client.SetEventsEnabledStateAsync(device, "cam-7", true, CancellationToken.None);
            var listed = await client.ListDevicesAsync(device, CancellationToken.None);

            // listed[0] must be the first device created, so this relies on the listing keeping
            // insertion order.
            Assert.Equal(("Gate", RtpProtocol.Rtsph, 80), (listed[0].Description, listed[0].RtpProtocol, listed[0].Port));
            Assert.True(await client.GetEventsEnabledStateAsync(device, "cam-7", CancellationToken.None));
            Assert.False(await client.GetEventsEnabledStateAsync(device, "cam-8", CancellationToken.None));
            await client.DeleteDeviceAsync(device, "cam-7", CancellationToken.None);
            // After one delete the id is gone, so deleting it again throws.
            await Assert.ThrowsAsync<BranenorException>(() => client.DeleteDeviceAsync(device, "cam-7", CancellationToken.None));
        }

        [Fact]
        public async Task Sets_and_reads_the_ca_certificates_external_devices_are_checked_against()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IExternalDeviceClientV2>();

            // The same identifiers must come back in the order in which they were set.
            await client.SetCACertificatesAsync(camera.Device(), new[] { "ca1", "ca2" }, CancellationToken.None);
            var certificates = await client.GetCACertificatesAsync(camera.Device(), CancellationToken.None);

            Assert.Equal(new[] { "ca1", "ca2" }, certificates.Select(c => c.Id));
        }
    }
}
