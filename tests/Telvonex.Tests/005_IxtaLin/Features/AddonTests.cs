/*
 * Installs the same add-on package twice, starts it, uninstalls it, and checks the generations the
 * device keeps. The package is a temporary file, and it is deleted in finally even when an
 * assertion fails. Calls made without a generation act on the newest one, as the states asserted
 * afterwards show.
 */
using global::IxtaLin;
using global::IxtaLin.Addon;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class AddonTests
    {
        [Fact]
        public async Task Installs_two_generations_starts_and_uninstalls_the_newest()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IAddonClient>();
            var device = camera.Device();
            string package = Path.GetTempFileName();
            // The single line of content is the id that InstallAsync returns.
            await File.WriteAllTextAsync(package, "com.example.tracker\n");

            try
            {
                string first = await client.InstallAsync(device, package, CancellationToken.None);
                // A second install of the same id adds generation 2 next to generation 1.
                await client.InstallAsync(device, package, CancellationToken.None);
                await client.StartAsync(device, first, CancellationToken.None);
                var installed = (await client.ListInstalledAddonsAsync(device, CancellationToken.None)).Where(a => a.Id == first).ToList();
                // The list was taken before this call, so it still shows both generations; after
                // the uninstall only generation 1 is left on the server.
                await client.UninstallAsync(device, first, CancellationToken.None);

                Assert.Equal("com.example.tracker", first);
                Assert.Equal(new[] { (1, "stopped"), (2, "running") }, installed.Select(a => (a.Generation, a.State)));
                Assert.Equal(1, Assert.Single(camera.Server.State.Feature<FirmwareState>().AddOns, a => a.Id == first).Generation);
                // Stopping the removed generation 2 fails with a protocol error whose message
                // contains not found.
                var missing = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.StopAsync(device, first, CancellationToken.None, 2));
                Assert.Contains("not found", missing.Message);
            }
            finally
            {
                File.Delete(package);
            }
        }
    }
}
