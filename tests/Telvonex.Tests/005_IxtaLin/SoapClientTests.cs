using global::IxtaLin;
using global::IxtaLin.AccessControl;
using global::IxtaLin.Certificates;
using global::IxtaLin.DateAndTime;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.HttpConfiguration;
using global::IxtaLin.Ntp;
using global::IxtaLin.OnvifDeviceService;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>The SOAP clients (web services at /branenor/services) against the camera stand-in.</summary>
    public class SoapClientTests
    {
        /// <summary>
        /// Registers every type found in the assembly that defines IAccessControlClient, then adds
        /// the registrations from AddBranenorServices; each call builds a new container, so tests
        /// never share resolved instances.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(IAccessControlClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        private static SoapDeviceState Soap(CameraFixture camera) => camera.Server.State.Feature<SoapDeviceState>();

        [Fact]
        public async Task Lists_the_access_points_with_their_direction()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            var response = await container.Resolve<IAccessControlClient>().GetAccessPointsAsync(camera.Device(), CancellationToken.None);

            // Assert.Equal on sequences compares element by element, so tokens and directions must
            // come back in exactly this order.
            Assert.Equal(new[] { "AccessPoint1", "AccessPoint2" }, response.AccessPoints.Select(a => a.AccessPointToken));
            Assert.Equal(new[] { AccessControlPointDirection.In, AccessControlPointDirection.Out }, response.AccessPoints.Select(a => a.Direction));
        }

        [Fact]
        public async Task Falls_back_to_the_standard_ports_when_the_vendor_ports_fault()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            Soap(camera).VendorPorts = false;

            var accessPoints = await container.Resolve<IAccessControlClient>().GetAccessPointsAsync(camera.Device(), CancellationToken.None);
            // Passing one token asks for that door only, so exactly one door is expected back.
            var doors = await container.Resolve<IDoorControlClient>().GetDoorsAsync(camera.Device(), new[] { "Door1" }, CancellationToken.None);

            Assert.Equal(new[] { "Front door in", "Front door out" }, accessPoints.AccessPoints.Select(a => a.Name));
            Assert.Equal(AccessControlPointDirection.Out, accessPoints.AccessPoints.Last().Direction);
            Assert.Equal("Front door", Assert.Single(doors.Doors).Name);
        }

        [Fact]
        public async Task Lists_doors_and_their_configurations_then_unlocks_locks_and_accesses_one()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IDoorControlClient>();
            var device = camera.Device();

            // An empty token list returns every door (two here), while the next call with one
            // token narrows the result to that door.
            var doors = await client.GetDoorsAsync(device, Array.Empty<string>(), CancellationToken.None);
            var one = await client.GetDoorsAsync(device, new[] { "Door2" }, CancellationToken.None);
            var configurations = await client.GetDoorConfigurationListAsync(device, CancellationToken.None);
            await client.UnlockDoorAsync(device, new UnlockDoorRequest("Door1"), CancellationToken.None);
            // The state is read right after the unlock because the lock that follows overwrites
            // it.
            string unlocked = Soap(camera).Doors["Door1"].State;
            await client.LockDoorAsync(device, new LockDoorRequest("Door1"), CancellationToken.None);
            await client.AccessDoorAsync(device, new AccessDoorRequest("Door1"), CancellationToken.None);

            Assert.Equal(new[] { "Front door", "Back door" }, doors.Doors.Select(d => d.Name));
            Assert.Equal("Back door", Assert.Single(one.Doors).Name);
            Assert.Equal(new[] { "Door1", "Door2" }, configurations.DoorConfigurations.Select(c => c.Token));
            Assert.Equal("Unlocked", unlocked);
            Assert.Equal("Locked", Soap(camera).Doors["Door1"].State);
            // One AccessDoor call must count exactly once, and it leaves the lock state as the
            // lock call set it.
            Assert.Equal(1, Soap(camera).Doors["Door1"].AccessCount);
        }

        [Fact]
        public async Task Reads_the_peer_list_apart_from_the_device_itself()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            var peers = await container.Resolve<IConnectionClient>().GetPeerListAsync(camera.Device(), CancellationToken.None);

            Assert.Equal(Soap(camera).DeviceUUID, peers.Self.DeviceUuid);
            Assert.Equal(Soap(camera).PeerUUIDs, peers.Peers.Select(p => p.DeviceUuid));
        }

        [Fact]
        public async Task Lists_reads_and_writes_certificate_sets()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ICertificateClient>();
            var device = camera.Device();

            var names = await client.ListCertSetsAsync(device, CancellationToken.None);
            // The type is fully qualified because the also imported HttpConfiguration namespace
            // declares a CertificateSet too; the three lists are read back below as certificates,
            // CA certificates and trusted certificates.
            await client.SetCertSetAsync(device, "Dot1x", new global::IxtaLin.Certificates.CertificateSet(new[] { "client" }, new[] { "ca1" }, new[] { "peer" }), CancellationToken.None);
            var written = await client.GetCertSetAsync(device, "Dot1x", CancellationToken.None);

            // The names were listed before the write and already include Dot1x, so SetCertSet
            // replaces an existing set rather than adding one.
            Assert.Equal(new[] { "WebServer", "Dot1x" }, names);
            Assert.Equal(new[] { "client" }, written.Certificates);
            Assert.Equal(new[] { "ca1" }, written.CaCertificates);
            Assert.Equal(new[] { "peer" }, written.TrustedCertificates);
        }

        [Fact]
        public async Task A_soap_fault_and_a_wrong_password_surface_as_the_parts_exceptions()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ICertificateClient>();

            var fault = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.GetCertSetAsync(camera.Device(), "NoSuchSet", CancellationToken.None));
            await Assert.ThrowsAsync<InvalidCredentialsException>(() => client.ListCertSetsAsync(camera.Device(password: "wrong"), CancellationToken.None));

            Assert.Contains("NoSuchSet", fault.Message);
        }

        [Fact]
        public async Task Reads_and_writes_the_web_servers_tls_configuration_over_digest()
        {
            await using var camera = await CameraFixture.StartAsync(CameraAuth.Digest);
            using var container = BuildContainer();
            var client = container.Resolve<IHttpConfigurationClient>();
            var device = camera.Device(mode: BranenorSecurityMode.HttpDigest);

            // The test expects a configuration to come back here, with TLS off, before anything is
            // written.
            var before = await client.GetWebserverTlsConfigurationOrNullAsync(device, CancellationToken.None);
            await client.SetWebserverTlsConfigurationAsync(
                new ConfigurationInfo(true, new ConnectionPolicies(ConnectionPolicy.Https, ConnectionPolicy.Https, true, ConnectionPolicy.Both, true),
                                      new List<string> { "TLS_AES_256_GCM_SHA384" }, new global::IxtaLin.HttpConfiguration.CertificateSet(new List<string> { "default" }, new List<string>(), new List<string>()), "WebServer"),
                device, CancellationToken.None);
            // The TLS flag, cipher list and certificate names written above are expected back
            // unchanged on this read, with Admin as Https.
            var after = await client.GetWebserverTlsConfigurationOrNullAsync(device, CancellationToken.None);

            Assert.False(before.Tls);
            Assert.True(after.Tls);
            Assert.Equal(ConnectionPolicy.Https, after.ConnectionPolicies.Admin);
            Assert.Equal(new[] { "TLS_AES_256_GCM_SHA384" }, after.Ciphers);
            Assert.Equal(new[] { "default" }, after.CertificateSet.Certificates);
        }

        [Fact]
        public async Task Reads_the_devices_clock_as_ntp_or_manual_in_the_zone_set()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var device = camera.Device();
            var ntp = container.Resolve<INtpClient>();
            var onvif = container.Resolve<IOnvifDeviceClient>();
            camera.Server.State.Feature<AdminState>().ClockOffset = TimeSpan.FromHours(-3);

            // In a POSIX TZ string the offset sign is inverted, so -5:30 means five and a half
            // hours ahead of UTC, which is the 330 minutes checked at the end.
            await container.Resolve<ITimeClient>().SetPosixTimeZoneAsync(device, "<+0530>-5:30", false, CancellationToken.None);
            // Reading the clock once with NTP off and once with it on shows the reported
            // DateTimeType following that setting: Manual, then Ntp.
            await ntp.SetNtpClientConfigurationAsync(device, false, NtpServersSource.Dhcp, Array.Empty<string>(), CancellationToken.None);
            var manual = await onvif.GetSystemDateAndTimeAsync(device, CancellationToken.None);
            await ntp.SetNtpClientConfigurationAsync(device, true, NtpServersSource.Dhcp, Array.Empty<string>(), CancellationToken.None);
            var time = await onvif.GetSystemDateAndTimeAsync(device, CancellationToken.None);

            Assert.Equal((SetDateTimeType.Manual, SetDateTimeType.Ntp), (manual.DateTimeType, time.DateTimeType));
            Assert.Equal(DateTimeKind.Utc, time.UtcDateTime.Kind);
            // With the offset at minus three hours, the device's UTC must lie within one minute of
            // the machine's UTC now minus three hours, e.g. 12:00 here gives about 09:00 from the
            // device.
            Assert.InRange((DateTime.UtcNow.AddHours(-3) - time.UtcDateTime).TotalMinutes, -1, 1);
            // Local time must equal UTC plus 330 minutes, e.g. 09:00 UTC gives 14:30 local.
            Assert.Equal(time.UtcDateTime.AddMinutes(330), DateTime.SpecifyKind(time.LocalDateTime, DateTimeKind.Utc));
        }
    }
}
