/*
 * Covers firmware upgrade and management, crash dump download, the motion stream and the add-on
 * list against the camera server from CameraFixture. Most tests resolve their clients from a fresh
 * container. The motion stream test uses a provider instead. Firmware images are short UTF-8 text
 * streams. The tests expect the server to accept text of the form FW followed by a version, to
 * install that version, and to refuse other text.
 */
using System.Collections.Specialized;
using System.Formats.Tar;
using System.IO.Compression;
using System.Text;
using global::IxtaLin;
using global::IxtaLin.AddOn;
using global::IxtaLin.CrashDebug;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.FirmwareManagement;
using global::IxtaLin.FirmwareUpgrade;
using global::IxtaLin.MotionThread;
using global::IxtaLin.Param;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>Firmware upgrade and management, crash dump, motion stream and add-ons against the camera stand-in.</summary>
    public class FirmwareTests
    {
        /// <summary>
        /// Builds a new container for each test, which the test then disposes. The builder scans
        /// the assembly that holds IFirmwareUpgradeClient and adds the services from
        /// AddBranenorServices before Build. Every client resolved in this class comes from that
        /// one registration.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(IFirmwareUpgradeClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        /// <summary>
        /// Wraps the UTF-8 bytes of the text as an image stream. The progress callback counts these
        /// bytes, so "FW 11.0.1" gives 9 bytes: two letters, a space and six characters of version.
        /// </summary>
        private static MemoryStream Image(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public async Task Uploads_a_firmware_image_with_progress_and_reports_a_refused_one()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IFirmwareUpgradeClient>();
            long uploaded = 0;

            // The callback overwrites uploaded on each report, so the final value is the last
            // BytesSent. The test expects it to equal all 9 bytes of the image.
            bool started = await client.StartFirmwareUpgradeAsync(camera.Device(), Image("FW 11.0.1"), progress => uploaded = progress.BytesSent, CancellationToken.None);
            // Text that is not a firmware image is expected to return false rather than throw.
            bool refused = await client.StartFirmwareUpgradeWithFactoryDefaultAsync(camera.Device(), Image("not firmware"), CancellationToken.None);

            Assert.True(started);
            Assert.False(refused);
            Assert.Equal(9, uploaded);
            Assert.Equal("11.0.1", camera.Server.State.Parameters.Get("root.Properties.Firmware.Version"));
        }

        [Fact]
        public async Task A_factory_default_upgrade_puts_the_parameters_back_to_their_start_values()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var parameters = container.Resolve<IParamClient>();
            var device = camera.Device();
            // The names are read back in this order, so the assertion can compare the values by
            // position.
            string[] names = { "Image.I0.Appearance.Compression", "Network.HostName", "Properties.Firmware.Version" };

            // Changing two parameters first gives the factory default something to undo. The
            // firmware version changes only through the upgrade.
            await parameters.SetParametersAsync(device, UserGroup.Admin, new NameValueCollection { ["Image.I0.Appearance.Compression"] = "70", ["Network.HostName"] = "renamed" }, CancellationToken.None);
            bool started = await container.Resolve<IFirmwareUpgradeClient>().StartFirmwareUpgradeWithFactoryDefaultAsync(device, Image("FW 11.0.1"), CancellationToken.None);
            var read = await parameters.GetParametersAsync(device, UserGroup.Admin, names, CancellationToken.None);

            Assert.True(started);
            // Compression and host name return to their start values, while the version reflects
            // the new image. So a factory default resets the settings but keeps the installed
            // firmware.
            Assert.Equal(new[] { "30", "standin-camera", "11.0.1" }, names.Select(name => read[name]));
        }

        [Fact]
        public async Task Upgrades_reads_status_commits_rolls_back_and_purges_firmware()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IFirmwareManagementClient>();
            var device = camera.Device();

            // The autoCommit value never leaves the new firmware uncommitted. The status call
            // shows that, and it blocks the next upgrade.
            string version = await client.UpgradeAsync(device, Image("FW 12.0.0"), new Dictionary<string, string> { ["autoCommit"] = "never" }, _ => { }, CancellationToken.None);
            var uncommitted = await client.StatusAsync(device, CancellationToken.None);
            // A second upgrade is refused while the first is uncommitted, and its message is
            // expected to name UncommittedFirmware.
            var blocked = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.UpgradeAsync(device, Image("FW 12.0.1"), _ => { }, CancellationToken.None));
            string committed = await client.CommitAsync(device, CancellationToken.None);
            // Rolling back after the commit is expected to make the previous version active again,
            // as rolledBack shows.
            await client.RollbackAsync(device, CancellationToken.None);
            var rolledBack = await client.StatusAsync(device, CancellationToken.None);
            // Purge removes the inactive firmware, so the status read in the assertions has no
            // inactive version.
            await client.PurgeAsync(device, CancellationToken.None);

            Assert.Equal("12.0.0", version);
            Assert.False(uncommitted.IsCommitted);
            Assert.Equal("10.12.1", uncommitted.InactiveFirmwareVersion);
            Assert.Contains("UncommittedFirmware", blocked.Message);
            Assert.Equal("12.0.0", committed);
            Assert.Equal("10.12.1", rolledBack.ActiveFirmwareVersion);
            Assert.Null((await client.StatusAsync(device, CancellationToken.None)).InactiveFirmwareVersion);
            // Coming after the purge, this checks that a non-firmware image raises a protocol
            // exception from the management client.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.UpgradeAsync(device, Image("junk"), _ => { }, CancellationToken.None));
        }

        [Fact]
        public async Task Downloads_the_crash_dump_archive()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            await using var stream = await container.Resolve<IDebugClient>().GetCrashDumpAsync(camera.Device(), CancellationToken.None);
            // The dump is a gzip-compressed tar archive, so the stream is decompressed before
            // TarReader reads it. Only the first entry is checked.
            using var tar = new TarReader(new GZipStream(stream, CompressionMode.Decompress));
            var entry = await tar.GetNextEntryAsync();
            string log = new StreamReader(entry.DataStream).ReadToEnd();

            Assert.Equal("debug/messages.log", entry.Name);
            Assert.Contains("firmware 10.12.1", log);
        }

        [Fact]
        public async Task Reads_the_motion_stream_line_by_line()
        {
            await using var camera = await CameraFixture.StartAsync();

            // Each ReadLineAsync returns one record of the stream in order. The reader is disposed
            // when the test ends.
            using var reader = await MotionThreadClientProvider.Provide().GetMotionStreamAsync(camera.Device(), "/telvonex-cgi/motion/stream.cgi", new NameValueCollection(), CancellationToken.None);

            Assert.Equal("time=1;motion=1;window=0", await reader.ReadLineAsync());
            Assert.Equal("time=2;motion=0;window=0", await reader.ReadLineAsync());
        }

        [Fact]
        public async Task Lists_the_installed_add_ons()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            // Assert.Single fails unless exactly one add-on is installed.
            var addOn = Assert.Single(await container.Resolve<IAddOnClient>().ListInstalledAddOnsAsync(camera.Device(), CancellationToken.None));

            Assert.Equal("com.example.counter", addOn.Id);
            Assert.Equal(120, addOn.VersionCode);
            Assert.Equal("running", addOn.State);
        }
    }
}
