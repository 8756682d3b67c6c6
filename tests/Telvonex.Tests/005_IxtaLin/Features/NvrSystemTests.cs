/*
 * Checks the recorder's system clients against the camera fixture: discovery, date and time, NTP,
 * DNS, IPv4, PoE and users. Each test writes through clients resolved from one container and reads
 * the values back. This requires the fixture to keep written state across separate client calls
 * within a test. The last test also checks that deleting a user twice fails.
 */
using global::IxtaLin;
using global::IxtaLin.Nvr.DateAndTime;
using global::IxtaLin.Nvr.Discovery;
using global::IxtaLin.Nvr.Dns;
using global::IxtaLin.Nvr.Ipv4;
using global::IxtaLin.Nvr.Ntp;
using global::IxtaLin.Nvr.Poe;
using global::IxtaLin.Nvr.Users;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class NvrSystemTests
    {
        [Fact]
        public async Task Discovers_the_cameras_on_the_recorder_switch()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();

            var found = await container.Resolve<IDiscoveryClient>().GetDiscoveredDevicesAsync(camera.Device(), CancellationToken.None);

            // Assert.Equal compares the sequences element by element, so the discovered devices
            // must come back in this order.
            Assert.Equal(new[] { "ACCC8E000001", "ACCC8E000002" }, found.Select(d => d.MacAddress));
        }

        [Fact]
        public async Task Sets_the_clock_time_zone_ntp_and_dns_and_reads_them_back()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var device = camera.Device();
            var clock = container.Resolve<IDateTimeClient>();

            await clock.SetDateTimeAsync(device, new DateTime(2026, 12, 13, 8, 30, 0), CancellationToken.None);
            // The time is set before the zone. The read-back expects the same value that was set,
            // so setting the zone must not shift the stored time.
            await clock.SetTimeZoneAndDaylightSavingAsync(device, "CET", true, CancellationToken.None);
            await container.Resolve<INtpClient>().SetNtpServerAsync(device, "ntp.example.test", CancellationToken.None);
            await container.Resolve<IDnsClient>().SetDnsConfigurationAsync(device, new SetDnsConfiguration("recorder-1", "10.0.0.1", "10.0.0.2"), CancellationToken.None);
            var time = await clock.GetDateTimeAsync(device, CancellationToken.None);
            var dns = await container.Resolve<IDnsClient>().GetDnsConfigurationAsync(device, CancellationToken.None);
            var ipv4 = await container.Resolve<IIpv4Client>().GetIpv4ConfigurationAsync(device, CancellationToken.None);

            Assert.Equal(("CET", true, new DateTime(2026, 12, 13, 8, 30, 0)), (time.TimeZone, time.DaylightSaving, time.DateTime));
            Assert.Equal("ntp.example.test", await container.Resolve<INtpClient>().GetNtpServerAsync(device, CancellationToken.None));
            Assert.Equal(("recorder-1", "10.0.0.1", "10.0.0.2"), (dns.HostName, dns.FirstServerAddress, dns.SecondServerAddress));
            // The test never sets IPv4, so these values are the fixture's own defaults.
            Assert.Equal(("127.0.0.1", true), (ipv4.Address, ipv4.DhcpEnabled));
        }

        [Fact]
        public async Task Switches_a_poe_port_off_and_manages_users()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var device = camera.Device();
            var poe = container.Resolve<IPoeClient>();
            var users = container.Resolve<IUserClient>();

            // Port 1 is switched off, so both the mode query and the status list must report it as
            // disabled.
            await poe.SetPortModeAsync(device, 1, false, CancellationToken.None);
            // The status list is read before the user calls, but only port 1's entry is checked.
            var port1 = (await poe.GetPortStatusListAsync(device, CancellationToken.None)).Single(p => p.PortNumber == 1);
            await users.CreateUserAsync(device, "operator", "op", CancellationToken.None);
            await users.UpdateUserAsync(device, "operator", "op2", CancellationToken.None);
            var names = await users.ListUsersAsync(device, CancellationToken.None);
            await users.DeleteUserAsync(device, "operator", CancellationToken.None);

            Assert.False(await poe.GetPortModeAsync(device, 1, CancellationToken.None));
            Assert.Equal(PortStatusCode.Disabled, port1.StatusCode);
            // The list also contains an account this test never created, and both names must
            // appear in exactly this order.
            Assert.Equal(new[] { "operator", "root" }, names);
            // ThrowsAnyAsync accepts BranenorException or any subclass. The user was already
            // deleted above, so the second delete must fail.
            await Assert.ThrowsAnyAsync<BranenorException>(() => users.DeleteUserAsync(device, "operator", CancellationToken.None));
        }
    }
}
