/*
 * Checks the device clients for snapshots, applications, basic device information, API discovery
 * and API versions against an in-process camera server. Some tests resolve the clients from the
 * container, as a program would. Others create them through their static or instance providers,
 * which covers both ways a client can be obtained. Error cases check how each failure reaches the
 * caller: some come back as result values, and others are thrown as exceptions that carry the
 * device's status.
 */
using System.Text;
using global::IxtaLin;
using global::IxtaLin.ApiDiscovery;
using global::IxtaLin.ApiVersion;
using global::IxtaLin.Applications;
using global::IxtaLin.BasicDeviceInformation;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.Image;
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    public class DeviceClientTests
    {
        /// <summary>
        /// The container comes from the shared fixture, so these tests resolve clients exactly as
        /// the other device tests do.
        /// </summary>
        private static IContainer BuildContainer() => CameraFixture.Container();

        [Fact]
        public async Task Takes_a_snapshot_at_the_requested_resolution_through_the_container_over_digest()
        {
            // Digest authentication makes the snapshot request complete the challenge and response
            // exchange, not just send Basic credentials.
            await using var camera = await CameraFixture.StartAsync(CameraAuth.Digest);
            using var container = BuildContainer();

            byte[] jpeg = await container.Resolve<IImageClient>().GetSnapshotAsync(camera.VideoSource(), new SnapshotOptions(resolution: "320x240"), CancellationToken.None);

            // The bytes are decoded with SkiaSharp so that the check is made on the real image
            // size, not only on what the reply claims.
            using var bitmap = SKBitmap.Decode(jpeg);
            Assert.Equal(320, bitmap.Width);
            Assert.Equal(240, bitmap.Height);
        }

        [Fact]
        public async Task A_device_error_reply_surfaces_as_a_protocol_exception_with_its_status()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            // The server rejects the unknown resolution with HTTP 400, and the client turns that
            // into an exception that keeps the status code and the message.
            var error = await Assert.ThrowsAsync<BranenorProtocolWithStatusCodeException>(() =>
                container.Resolve<IImageClient>().GetSnapshotAsync(camera.VideoSource(), new SnapshotOptions(resolution: "huge"), CancellationToken.None));

            Assert.Equal(System.Net.HttpStatusCode.BadRequest, error.StatusCode);
            Assert.Contains("invalid resolution", error.Message);
        }

        [Fact]
        public async Task Uploads_lists_starts_stops_and_removes_an_application()
        {
            await using var camera = await CameraFixture.StartAsync();
            // The client comes from its provider, not from the container, so the provider path is
            // covered as well.
            var client = new ApplicationClientProvider().Provide();
            var device = camera.Device();

            // The later calls refer to the application as counter, which is the first line of the
            // uploaded content.
            var uploaded = await client.UploadApplicationAsync(device, () => new MemoryStream(Encoding.UTF8.GetBytes("counter\nbinary")), CancellationToken.None);
            var started = await client.StartApplicationAsync(device, "counter", CancellationToken.None);
            // Starting an application that is already running comes back as a result value, not an
            // exception.
            var startedAgain = await client.StartApplicationAsync(device, "counter", CancellationToken.None);
            var running = (await client.ListInstalledApplicationsV2Async(device, CancellationToken.None)).Single();
            var stopped = await client.StopApplicationAsync(device, "counter", CancellationToken.None);
            var removed = await client.RemoveApplicationAsync(device, "counter", CancellationToken.None);
            // Stopping an application after it has been removed reports ApplicationNotFound as a
            // result, not an exception.
            var missing = await client.StopApplicationAsync(device, "counter", CancellationToken.None);

            Assert.Equal(ApplicationUploadResult.Success, uploaded);
            Assert.Equal(ApplicationControlResult.Success, started);
            Assert.Equal(ApplicationControlResult.ApplicationAlreadyRunning, startedAgain);
            Assert.Equal(("counter", ApplicationStatus.Running), (running.Name, running.Status));
            Assert.Equal(ApplicationControlResult.Success, stopped);
            Assert.Equal(ApplicationControlResult.Success, removed);
            Assert.Equal(ApplicationControlResult.ApplicationNotFound, missing);
            Assert.Empty(await client.ListInstalledApplicationsAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task Configures_an_installed_application_and_the_licence_key_is_refused()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = new ApplicationClientProvider().Provide();
            var device = camera.Device();
            await client.UploadApplicationAsync(device, () => new MemoryStream(Encoding.UTF8.GetBytes("counter\n")), CancellationToken.None);

            var set = await client.SetApplicationConfigurationAsync(device, "counter", System.Xml.Linq.XDocument.Parse("<config><line y=\"10\"/></config>"), CancellationToken.None);
            var read = await client.GetApplicationConfigurationAsync(device, "counter", CancellationToken.None);
            // Configuring an application that is not installed gives an unsuccessful result, not
            // an exception.
            var unknown = await client.SetApplicationConfigurationAsync(device, "other", System.Xml.Linq.XDocument.Parse("<config/>"), CancellationToken.None);
            var licence = await client.UploadAndInstallLicenseKeyAsync(device, new MemoryStream(Encoding.UTF8.GetBytes("KEY")), "counter", CancellationToken.None);

            Assert.True(set.IsSuccess);
            Assert.Equal("10", read.Root.Element("line").Attribute("y").Value);
            Assert.False(unknown.IsSuccess);
            Assert.Equal(LicenseKeyUploadResult.InvalidLicenseKey, licence);
        }

        [Fact]
        public async Task Reads_the_basic_device_information()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = BasicDeviceInformationClientProvider.Provide();

            var properties = await client.GetAllPropertiesAsync(camera.Device(), CancellationToken.None);
            // Only the serial number is asked for, so the response should hold exactly one value,
            // which the last assertion checks.
            var selected = await client.GetPropertiesAsync(camera.Device(), new[] { BasicDeviceInformationPropertyType.SerialNumber }, CancellationToken.None);

            Assert.Equal("ACCC8E000001", properties.SerialNumber);
            Assert.Equal("10.12.1", properties.FirmwareVersion);
            Assert.Equal("ACCC8E000001", Assert.Single(selected.AllKeys.Select(k => selected[k])));
        }

        [Fact]
        public async Task Discovers_the_device_apis()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = ApiDiscoveryClientProvider.Provide();

            var apis = await client.GetApiListAsync(camera.Device(), CancellationToken.None);
            var basic = await client.GetApiAsync(camera.Device(), ApiIdentifiers.BasicDeviceInfo, CancellationToken.None);

            Assert.Contains(apis, api => api.Id == ApiIdentifiers.ParamCgi);
            Assert.Equal("1.1", basic.Version);
        }

        [Fact]
        public async Task Picks_the_latest_supported_minor_version_of_the_requested_major()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IApiVersionClient>();

            // The device offers version 1.1 of this API, so asking for major version 1 returns
            // 1.1, while major version 2 has no match and returns null.
            var latest = await client.GetLatestSupportedApiVersionAsync(camera.Device(), new Version(1, 0), "telvonex-cgi/basicdeviceinfo.cgi", CancellationToken.None);
            var none = await client.GetLatestSupportedApiVersionAsync(camera.Device(), new Version(2, 0), "telvonex-cgi/basicdeviceinfo.cgi", CancellationToken.None);

            Assert.Equal(new Version(1, 1), latest);
            Assert.Null(none);
        }
    }
}
