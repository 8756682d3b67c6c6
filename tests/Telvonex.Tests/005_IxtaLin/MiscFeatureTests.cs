/*
 * Checks siren profiles, UPnP, light control, the SMTP test mail, name service registration and
 * the privacy mask resolution against the camera server from CameraFixture. Each test resolves its
 * client from a container built for that test. Where the client's reply alone proves little, the
 * test reads the server's MiscState directly to see what the device recorded. Several tests end by
 * repeating or breaking a request and expecting BranenorProtocolException.
 */
using global::IxtaLin;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.LightControl;
using global::IxtaLin.ResolutionFinder;
using global::IxtaLin.SirenAndLight;
using global::IxtaLin.SmtpTest;
using global::IxtaLin.TelvonexNS;
using global::IxtaLin.UPnP;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>Siren and light, UPnP, light control, SMTP test, name service and resolution finder against the camera stand-in.</summary>
    public class MiscFeatureTests
    {
        /// <summary>
        /// Uses the same recipe as the other test classes but scans the assembly of
        /// ISirenAndLightClient. Each test builds and disposes its own container.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(ISirenAndLightClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        /// <summary>
        /// Gives the tests the server-side state they inspect. The state is looked up again on each
        /// call, so a read made after a client call sees the values that call left.
        /// </summary>
        private static MiscState Misc(CameraFixture camera) => camera.Server.State.Feature<MiscState>();

        [Fact]
        public async Task Lists_starts_and_stops_siren_profiles_and_refuses_an_unknown_one()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ISirenAndLightClient>();
            var device = camera.Device();

            var profiles = await client.GetProfilesAsync(device, CancellationToken.None);
            await client.StartProfileAsync(device, "Alarm", CancellationToken.None);
            // Read between start and stop, because after the stop the list of running profiles is
            // expected to be empty.
            bool running = Misc(camera).RunningProfiles.Contains("Alarm");
            await client.StopProfileAsync(device, "Alarm", CancellationToken.None);

            // The profile names are compared as an ordered sequence, so a change in list order
            // fails the test.
            Assert.Equal(new[] { "Alarm", "Doorbell" }, profiles);
            Assert.True(running);
            Assert.Empty(Misc(camera).RunningProfiles);
            // An unknown profile name is refused with a protocol exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.StartProfileAsync(device, "Fog horn", CancellationToken.None));
        }

        [Fact]
        public async Task Sets_and_reads_the_upnp_configuration()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IUPnPClient>();

            // Only Enabled and FriendlyName are set, and both are read back below.
            await client.SetUPnPConfigurationAsync(camera.Device(), new UPnPConfiguration { Enabled = false, FriendlyName = "Gate" }, CancellationToken.None);
            var read = await client.GetUPnPInfoAsync(camera.Device(), CancellationToken.None);

            Assert.False(read.Enabled);
            Assert.Equal("Gate", read.FriendlyName);
        }

        [Fact]
        public async Task Turns_the_light_on_and_off()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ILightControlClient>();
            var device = camera.Device();

            // 60 is the light level. The server state is read to confirm the device stored it,
            // because GetIsLightOnAsync reports only on or off.
            await client.TurnLightOnAsync(device, 60, CancellationToken.None);
            bool on = await client.GetIsLightOnAsync(device, CancellationToken.None);
            int level = Misc(camera).LightLevel;
            await client.TurnLightOffAsync(device, CancellationToken.None);

            Assert.True(on);
            Assert.Equal(60, level);
            Assert.False(await client.GetIsLightOnAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task Sends_a_test_mail_and_reports_one_the_device_could_not_send()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ISmtpTestClient>();
            // A local helper that varies only the host. Port 25 and the other fields stay fixed,
            // so the second call differs from the first only by an empty host.
            SmtpTestData Mail(string host) => new SmtpTestData("cam@site.local", "pw", "guard@site.local", "Test", "Hello", "cam", null, 25, host, null, 0, null, "none", false);

            string result = await client.TestSmtpConfigurationAsync(camera.Device(), Mail("mail.site.local"), CancellationToken.None);

            Assert.Contains("guard@site.local", result);
            // The server records the sent mail as the recipient, "via" and the host, and exactly
            // one record is expected.
            Assert.Equal("guard@site.local via mail.site.local", Assert.Single(Misc(camera).SentTestMails));
            // With an empty host the device cannot send, and this surfaces as a protocol exception
            // instead of a result string.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.TestSmtpConfigurationAsync(camera.Device(), Mail(""), CancellationToken.None));
        }

        [Fact]
        public async Task Registers_and_unregisters_with_the_name_service_and_a_second_unregister_fails()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ITelvonexNSClient>();
            var device = camera.Device();

            await client.RegisterAsync(device, CancellationToken.None);
            // Captured before unregistering, because the same flag is expected to be false
            // afterwards.
            bool registered = Misc(camera).NameServiceRegistered;
            await client.UnregisterAsync(device, CancellationToken.None);

            Assert.True(registered);
            Assert.False(Misc(camera).NameServiceRegistered);
            // A second unregister fails, so the server tracks registration and refuses an
            // unregister that has nothing to undo.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.UnregisterAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_privacy_mask_resolution()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            string resolution = await container.Resolve<IResolutionFinderClient>().GetPrivacyMaskResolutionAsync(camera.Device(), CancellationToken.None);

            Assert.Equal("1920x1080", resolution);
        }
    }
}
