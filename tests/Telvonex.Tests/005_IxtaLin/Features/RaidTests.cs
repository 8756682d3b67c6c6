/*
 * Checks the RAID management client against the camera server that CameraFixture starts. One test
 * reads the array status and its disks. The other switches the server's RAID feature off through
 * its state object and expects the client to raise a typed error code. Each test starts its own
 * camera and container.
 */
using global::IxtaLin.RaidManagement;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class RaidTests
    {
        [Fact]
        public async Task Reads_the_array_status_with_its_disks()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();

            // Single() fails the test if the device reports anything other than exactly one array.
            var raid = (await container.Resolve<IRaidManagementClient>().GetStatusAsync(camera.Device(), CancellationToken.None)).Single();

            Assert.Equal((RaidStatus.Syncing, 40), (raid.Status, raid.SyncProgress));
            Assert.Equal(RaidLevel.Raid5, raid.RaidLevel);
            Assert.Equal(3, raid.Components.Count(c => c.ComponentStatus == RaidComponentStatus.Connected));
        }

        [Fact]
        public async Task A_stopped_array_service_surfaces_as_its_error_code()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            // The flag is set before the call, so the status request that follows reaches a
            // stopped array service.
            camera.Server.State.Feature<RaidCgi.State>().Running = false;

            var error = await Assert.ThrowsAsync<BranenorRaidErrorCodeException>(() => container.Resolve<IRaidManagementClient>().GetStatusAsync(camera.Device(), CancellationToken.None));

            Assert.Equal(RaidErrorCode.RaidIsNotRunning, error.ErrorCode);
        }
    }
}
