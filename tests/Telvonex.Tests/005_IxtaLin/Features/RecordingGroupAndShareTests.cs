/*
 * Exercises the recording group and network share clients against the camera server from
 * CameraFixture. Each test runs a full life cycle: create or add, change or bind, list, then
 * delete, remove or unbind. Most tests end by repeating an operation on an id that no longer
 * exists, or never did, and check which exception type the client raises. The share tests also
 * check the result of a storage connection test and that binding and unbinding flip IsBound.
 */
using global::IxtaLin;
using global::IxtaLin.Recordings.RecordingGroups;
using global::IxtaLin.Shares;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class RecordingGroupAndShareTests
    {
        [Fact]
        public async Task Creates_updates_lists_and_deletes_a_recording_group()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IRecordingGroupClient>();
            var device = camera.Device();

            // The returned id is the only handle that the later update, list and delete calls use.
            // The assertion shows that the second text and the 5 come back as NiceName and
            // Preduration.
            string id = await client.CreateRecordingGroupAsync(device, new CreateRecordingGroupRequest("Entrance", "Entrance events", 5, 10, 7), "SD_DISK", CancellationToken.None);
            // The test expects the nulls to leave those fields unchanged. After this call NiceName
            // and Preduration still hold their create values, while RetentionTime reads 30.
            await client.UpdateRecordingGroupAsync(device, new UpdateRecordingGroupRequest(id, null, null, null, null, 30, null), CancellationToken.None);
            // Passing the id as the trailing argument filters the list. Single() fails unless the
            // filter returns exactly that one group.
            var group = (await client.ListRecordingGroupsAsync(device, CancellationToken.None, id)).Single();
            await client.DeleteRecordingGroupAsync(device, id, CancellationToken.None);
            // A second delete of the same id must fail, which proves the first one removed the
            // group. The expected message shows that the device's NotFound result is carried into
            // a BranenorException.
            var missing = await Assert.ThrowsAsync<BranenorException>(() => client.DeleteRecordingGroupAsync(device, id, CancellationToken.None));

            Assert.Equal(("SD_DISK", "Entrance events", 5, 30), (group.DiskId, group.NiceName, group.Preduration, group.RetentionTime));
            Assert.Equal("The recording group request failed with error NotFound.", missing.Message);
        }

        [Fact]
        public async Task Adds_lists_and_removes_a_network_share()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IShareClient>();
            var device = camera.Device();

            // The returned id is later compared with the listed share's ShareId. The password is
            // the one argument the assertion does not read back.
            string id = await client.AddNetworkShareAsync(device, "Archive", "192.0.2.10", "recordings", "backup", "secret", CancellationToken.None);
            var share = (await client.ListNetworkSharesAsync(device, CancellationToken.None)).Single();
            await client.RemoveNetworkShareAsync(device, id, CancellationToken.None);

            Assert.Equal((id, "Archive", "192.0.2.10", "recordings", "backup"), (share.ShareId, share.NiceName, share.Address, share.Share, share.UserName));
            Assert.Empty(await client.ListNetworkSharesAsync(device, CancellationToken.None));
            // Removing a share that is already gone raises BranenorProtocolException, not the
            // BranenorException that the recording group test expects.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.RemoveNetworkShareAsync(device, id, CancellationToken.None));
        }

        [Fact]
        public async Task Tests_binds_and_unbinds_a_network_share()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IShareClient>();
            var device = camera.Device();

            var tested = await client.TestNetworkStorageAsync(device, "Archive", "nas.example", "recordings", "backup", "secret", CancellationToken.None);
            // These arguments match the call above except for a space in the host name. The test
            // expects that case to return NoHost rather than throw.
            var noHost = await client.TestNetworkStorageAsync(device, "Archive", "nas example", "recordings", "backup", "secret", CancellationToken.None);
            string id = await client.AddNetworkShareAsync(device, "Archive", "nas.example", "recordings", "backup", "secret", CancellationToken.None);
            // Binding returns a disk id. The test expects it to be NetworkShare and to match the
            // DiskId that the listing shows afterwards.
            string diskId = await client.BindNetworkShareAsync(device, id, CancellationToken.None);
            var bound = (await client.ListNetworkSharesAsync(device, CancellationToken.None)).Single();
            await client.UnbindNetworkShareAsync(device, id, CancellationToken.None);
            var unbound = (await client.ListNetworkSharesAsync(device, CancellationToken.None)).Single();

            Assert.Equal((NetworkShareTestResult.Ok, NetworkShareTestResult.NoHost), (tested, noHost));
            Assert.Equal(("NetworkShare", "NetworkShare", true, false), (diskId, bound.DiskId, bound.IsBound, unbound.IsBound));
            // An unknown share id fails to bind with a protocol exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.BindNetworkShareAsync(device, "no-share", CancellationToken.None));
        }
    }
}
