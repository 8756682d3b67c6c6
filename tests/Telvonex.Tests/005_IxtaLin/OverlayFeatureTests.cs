/*
 * Drives each IxtaLin feature client against an in-process camera server (CameraFixture),
 * resolving the clients from a container that BuildContainer makes. Each test starts its own
 * camera and container and disposes both when it ends, so no server state carries from one test to
 * the next. Some tests change the server's overlay feature state through Overlay to force an error
 * reply or an uninstalled watchdog. They then expect the client to throw a BranenorException
 * rather than return an empty or default result. One test parses an error reply body on its own,
 * with no server.
 */
using global::IxtaLin;
using global::IxtaLin.AudioMixerApi;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.DynamicOverlays;
using global::IxtaLin.DynamicOverlays.Parameters;
using global::IxtaLin.FallbackRecording;
using global::IxtaLin.MultiDevice;
using global::IxtaLin.TelvonexCameraAssistant;
using global::IxtaLin.TransformTable;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>Transform tables, dynamic overlays, audio mixer, multi-device, fallback watchdog and camera assistant against the camera stand-in.</summary>
    public class OverlayFeatureTests
    {
        /// <summary>
        /// Registers every type in the assembly that holds ITransformTableClient, then adds the
        /// services that AddBranenorServices puts into a fresh ServiceCollection. The feature
        /// clients and the shared services they depend on therefore resolve from one container, and
        /// each test builds and disposes its own.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(ITransformTableClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        /// <summary>
        /// Gives the server-side state of the overlay feature. The tests read it (LastPingTimeout)
        /// to see what a call sent, and set it (AudioMixerError, WatchdogInstalled) to change how
        /// the server answers later calls.
        /// </summary>
        private static OverlayState Overlay(CameraFixture camera) => camera.Server.State.Feature<OverlayState>();

        [Fact]
        public async Task Lists_transform_tables_and_reads_one_and_an_unknown_one_fails()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ITransformTableClient>();
            var device = camera.Device();

            // Assert.Single checks that the server lists exactly one table and returns it, and
            // that description is passed back to fetch the full table.
            var description = Assert.Single(await client.ListTransformTablesAsync(device, CancellationToken.None));
            var table = await client.GetTransformTableAsync(device, description, CancellationToken.None);

            Assert.Equal("wide", table.Id);
            Assert.StartsWith("0.0 0.0", table.Table);
            // A description whose id the server does not know must raise BranenorProtocolException
            // rather than return an empty table.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.GetTransformTableAsync(device, new TransformTableDescription("fisheye", "none"), CancellationToken.None));
        }

        [Fact]
        public async Task Adds_lists_and_removes_a_text_overlay_and_a_second_remove_reports_false()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IDynamicOverlayClient>();
            var device = camera.Device();

            // The returned id is the handle for the removals below. The listing gives the position
            // and colour enums back as lower camel case strings, as the asserts check.
            int id = await client.AddTextAsync(new TextParameters(1, "Gate 3", 24, TextPosition.BottomRight, Color.Red, Color.SemiTransparent), device, CancellationToken.None);
            var listed = Assert.Single((await client.GetAllAsync(device, CancellationToken.None)).TextOverlays);
            bool removed = await client.RemoveAsync(id, device, CancellationToken.None);

            Assert.Equal("Gate 3", listed.Text);
            Assert.Equal("bottomRight", listed.Position);
            Assert.Equal("red", listed.TextColor);
            Assert.True(removed);
            // Removing an id that is already gone reports false instead of throwing.
            Assert.False(await client.RemoveAsync(id, device, CancellationToken.None));
        }

        [Fact]
        public void A_dynamic_overlay_error_reply_reads_its_code_and_message()
        {
            // Only Json.NET deserialization of the reply body is exercised here, with no client or
            // server involved.
            var error = Newtonsoft.Json.JsonConvert.DeserializeObject<global::IxtaLin.DynamicOverlays.Responses.Error>("{\"code\":302,\"message\":\"Invalid identity\"}");

            Assert.Equal("302 Invalid identity", $"{error.Code} {error.Message}");
        }

        [Fact]
        public async Task Reads_the_audio_mixer_plugins()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            var plugins = await container.Resolve<IAudioMixerApiClient>().GetAvailablePluginsAsync(camera.Device(), CancellationToken.None);

            Assert.Equal(new[] { "equalizer", "compressor" }, plugins.Plugins.Select(p => p.Id));
        }

        [Fact]
        public async Task An_audio_mixer_error_reply_fails_instead_of_listing_no_plugins()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            // Makes the server answer the plugin request with error code 8000. The client must
            // then throw with that code in its message, not return an empty plugin list.
            Overlay(camera).AudioMixerError = 8000;

            var error = await Assert.ThrowsAnyAsync<BranenorException>(() => container.Resolve<IAudioMixerApiClient>().GetAvailablePluginsAsync(camera.Device(), CancellationToken.None));

            Assert.Contains("8000", error.Message);
        }

        [Fact]
        public async Task Reads_the_devices_behind_the_address()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            var devices = await container.Resolve<IMultiDeviceClient>().GetBasePropertiesAsync(camera.Device(), CancellationToken.None);

            Assert.Equal(new[] { "camera", "speaker" }, devices.Select(d => d.DeviceType));
            // Only the second device's address list is checked.
            Assert.Equal(new[] { "127.0.0.2" }, devices.Last().Addresses);
        }

        [Fact]
        public async Task Pings_the_fallback_watchdog_and_fails_when_it_is_not_installed()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IWatchdogClient>();

            await client.PingAsync(camera.Device(), 30, CancellationToken.None);
            // The timeout the server recorded from the first ping is read before the watchdog is
            // switched off, so the second ping must fail.
            int timeout = Overlay(camera).LastPingTimeout;
            Overlay(camera).WatchdogInstalled = false;

            Assert.Equal(30, timeout);
            await Assert.ThrowsAnyAsync<BranenorException>(() => client.PingAsync(camera.Device(), 30, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_camera_assistant_version()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            var info = await container.Resolve<IAcaClient>().GetAcaInfoAsync(camera.Device(), CancellationToken.None);

            Assert.True(info.Supported);
            Assert.Equal("2.1.0", info.Version);
        }
    }
}
