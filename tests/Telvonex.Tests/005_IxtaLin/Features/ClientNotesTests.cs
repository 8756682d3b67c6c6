/*
 * Stores, reads and deletes client notes, which are key and value pairs grouped under names, on an
 * in-process camera server. The notes are written through the client, and the result is then
 * checked through the group list, the per-group map and single reads.
 */
using global::IxtaLin;
using global::IxtaLin.ClientNotes;
using global::IxtaLin.Param;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class ClientNotesTests
    {
        [Fact]
        public async Task Stores_two_notes_in_two_groups_and_deletes_one()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IClientNotesClient>();
            var device = camera.Device();

            Assert.True(await client.SupportsClientNotesAsync(device, UserGroup.Admin, CancellationToken.None));
            // The value contains a colon, and the reads below show that it is stored and returned
            // unchanged.
            await client.StoreNoteAsync(device, "install", "mounted", "pole 3:north", CancellationToken.None);
            await client.StoreNoteAsync(device, "service", "visited", "2026-12-01", CancellationToken.None);
            // Delete returns true when the note existed; the same delete later returns false.
            Assert.True(await client.DeleteNoteAsync(device, "service", "visited", CancellationToken.None));

            // The service group is still listed after its only note has been deleted.
            Assert.Equal(new[] { "install", "service" }, await client.GetGroupsAsync(device, CancellationToken.None));
            Assert.Equal("pole 3:north", (await client.GetKeyValuePairsAsync(device, "install", CancellationToken.None))["mounted"]);
            Assert.Equal("pole 3:north", await client.GetValueAsync(device, "install", "mounted", CancellationToken.None));
            Assert.False(await client.DeleteNoteAsync(device, "service", "visited", CancellationToken.None));
            // Reading a deleted note is an error, not a null value.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.GetValueAsync(device, "service", "visited", CancellationToken.None));
        }
    }
}
