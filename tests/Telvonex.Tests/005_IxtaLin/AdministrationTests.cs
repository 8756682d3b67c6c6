/*
 * Drives the device administration clients for clock, NTP, users, maintenance, connectivity and IP
 * assignment against an in-process camera server. Each test starts its own camera and builds its
 * own container, so no device state or resolved client carries over between tests. A test first
 * makes its calls, then asserts on what came back and, where the API cannot show it, on the
 * server's own state or parameter store. Disposal through await using and using stops the server
 * and releases the container when the test ends, whether it passes or fails.
 */
using global::IxtaLin;
using global::IxtaLin.AssignIP;
using global::IxtaLin.DateAndTime;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.Maintenance;
using global::IxtaLin.Nvr.Ipv4;
using global::IxtaLin.Ntp;
using global::IxtaLin.Users;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>Device administration (clock, NTP, users, maintenance, IP assignment) against the camera stand-in.</summary>
    public class AdministrationTests
    {
        /// <summary>
        /// Registers every type in the assembly that holds the time client, then adds the library's
        /// HTTP services from a service collection, so the clients resolve with the same
        /// dependencies a program would give them.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(ITimeClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        /// <summary>
        /// Reads the server's administration state directly, which shows effects such as restarts
        /// and factory defaults that the device API does not report back.
        /// </summary>
        private static AdminState Admin(CameraFixture camera) => camera.Server.State.Feature<AdminState>();

        [Fact]
        public async Task Sets_and_reads_the_clock_and_time_zone_over_json_and_the_date_cgi()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var time = container.Resolve<ITimeClient>();
            var date = container.Resolve<IDateClient>();
            var device = camera.Device();
            // The Kind is Utc, and that matters: the last assertion shows that the same setter
            // refuses a value from DateTime.Now, whose Kind is Local.
            var set = new DateTime(2030, 5, 6, 7, 8, 9, DateTimeKind.Utc);

            await time.SetDateTimeAsync(device, set, CancellationToken.None);
            // The third argument ends up as DstEnabled, which is asserted false below.
            await time.SetPosixTimeZoneAsync(device, "UTC0", false, CancellationToken.None);
            var info = await time.GetDateTimeInfoAsync(device, CancellationToken.None);
            // The date CGI is set one day past the JSON value, so the read-back proves this second
            // path wrote the clock instead of echoing the first.
            await date.SetDateAndTimeAsync(device, set.AddDays(1), CancellationToken.None);
            var viaCgi = await date.GetDateAndTimeAsync(device, CancellationToken.None);

            // The window of 0 to 30 seconds allows for the device clock running on between the set
            // and the read; for example, a read two seconds later gives 2, while a negative gap
            // would mean the set did not take.
            Assert.InRange((info.DateTime.ToUniversalTime() - set).TotalSeconds, 0, 30);
            Assert.Equal("UTC0", info.PosixTimeZone);
            Assert.False(info.DstEnabled);
            Assert.InRange((viaCgi - set.AddDays(1)).TotalSeconds, 0, 30);
            await Assert.ThrowsAsync<Telvonex.Core.Contracts.ParameterException>(() => time.SetDateTimeAsync(device, DateTime.Now, CancellationToken.None));
        }

        [Fact]
        public async Task Local_time_follows_the_posix_time_zone_set_and_date_cgi_sets_it_in_that_zone()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var time = container.Resolve<ITimeClient>();
            var device = camera.Device();

            // Under POSIX rules this zone is five hours behind UTC, with daylight saving from the
            // second Sunday of March to the first Sunday of November, and true turns daylight
            // saving on.
            await time.SetPosixTimeZoneAsync(device, "EST5EDT,M3.2.0,M11.1.0", true, CancellationToken.None);
            // A winter noon given as local time must be read in the device's zone, so the device
            // should store 17:00 UTC, which the assertions below check with the offset of -5
            // hours.
            await container.Resolve<IDateClient>().SetLocalDateAndTimeAsync(device, new DateTime(2030, 1, 15, 12, 0, 0, DateTimeKind.Local), CancellationToken.None);
            var winter = await time.GetDateTimeInfoAsync(device, CancellationToken.None);
            // A summer instant falls inside the daylight-saving rule, so the offset reported back
            // should move to -4 hours.
            await time.SetDateTimeAsync(device, new DateTime(2030, 7, 15, 12, 0, 0, DateTimeKind.Utc), CancellationToken.None);
            var summer = await time.GetDateTimeInfoAsync(device, CancellationToken.None);

            Assert.InRange((winter.LocalDateTime - new DateTimeOffset(2030, 1, 15, 12, 0, 0, TimeSpan.FromHours(-5))).TotalSeconds, 0, 30);
            // Comparing the offset and the UTC instant together checks that the local and UTC
            // views of the device time name the same moment.
            Assert.Equal((TimeSpan.FromHours(-5), winter.DateTime.ToUniversalTime()), (winter.LocalDateTime.Offset, winter.LocalDateTime.UtcDateTime));
            Assert.Equal(TimeSpan.FromHours(-4), summer.LocalDateTime.Offset);
            Assert.Null(summer.TimeZone);
            // A zone database name is not a POSIX string, and the device rejects it with a
            // protocol error.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => time.SetPosixTimeZoneAsync(device, "Europe/Stockholm", false, CancellationToken.None));
        }

        [Fact]
        public async Task Configures_static_ntp_servers_and_the_device_refuses_too_many()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<INtpClient>();
            var device = camera.Device();

            await client.SetNtpClientConfigurationAsync(device, true, NtpServersSource.Static, new[] { "ntp1.local", "ntp2.local" }, CancellationToken.None);
            var info = await client.GetNtpInfoAsync(device, CancellationToken.None);

            Assert.Equal(NtpServersSource.Static, info.ServersSource);
            Assert.Equal(new[] { "ntp1.local", "ntp2.local" }, info.StaticServers);
            // Four is the limit the device reports, so the five names below go one past it.
            Assert.Equal(4u, info.MaxNumberOfStaticServers);
            // ThrowsAnyAsync also accepts a derived exception type, so any error from the
            // library's exception family passes.
            await Assert.ThrowsAnyAsync<BranenorException>(() => client.SetNtpClientConfigurationAsync(device, true, NtpServersSource.Static, new[] { "a", "b", "c", "d", "e" }, CancellationToken.None));
        }

        [Fact]
        public async Task Adds_lists_updates_and_removes_a_user_with_its_group_and_ptz_rights()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IUsersClient>();
            var device = camera.Device();

            // The user starts in the operator group with PTZ rights; the update below changes both
            // the group and the rights, so each field is checked to have moved.
            await client.AddUserAsync(device, new User("operator1", UserGroup.Operator, true, "pw1", "night shift"), CancellationToken.None);
            var added = (await client.ListAllUsersAsync(device, CancellationToken.None)).Single(u => u.Name == "operator1");
            await client.UpdateUserAsync(device, new User("operator1", UserGroup.Administrator, false, "pw2"), CancellationToken.None);
            var updated = (await client.ListAllUsersAsync(device, CancellationToken.None)).Single(u => u.Name == "operator1");
            await client.RemoveUserAsync(device, "operator1", CancellationToken.None);

            Assert.Equal(UserGroup.Operator, added.UserGroup);
            Assert.True(added.HasPtzPrivileges);
            Assert.Equal(UserGroup.Administrator, updated.UserGroup);
            Assert.False(updated.HasPtzPrivileges);
            Assert.DoesNotContain(await client.ListAllUsersAsync(device, CancellationToken.None), u => u.Name == "operator1");
            // A second removal of a user that no longer exists surfaces as a protocol error, not
            // as a silent success.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.RemoveUserAsync(device, "operator1", CancellationToken.None));
        }

        [Fact]
        public async Task Restarts_resets_to_factory_defaults_keeping_the_network_and_reads_a_server_report()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IMaintenanceClient>();
            var device = camera.Device();
            // Both parameters are changed before the reset, so the reset can be seen to keep the
            // network setting and restore the image setting.
            camera.Server.State.Parameters.Set("root.Network.HostName", "renamed");
            camera.Server.State.Parameters.Set("root.Image.I0.Appearance.Compression", "70");

            await client.RestartAsync(device, CancellationToken.None);
            await client.RestoreSettingsAsync(device, CancellationToken.None);
            string report = await container.Resolve<IServerReportClient>().GenerateServerReportAsync(device, CancellationToken.None);

            // Only one explicit restart is made, so an expected count of 2 means the restore is
            // counted as a restart too.
            Assert.Equal(2, Admin(camera).Restarts);
            Assert.Equal("soft", Admin(camera).LastFactoryDefault);
            Assert.Equal("renamed", camera.Server.State.Parameters.Get("root.Network.HostName"));
            // The compression goes back to the server's default of 30, while the host name kept
            // above shows that a soft factory default leaves the network settings alone.
            Assert.Equal("30", camera.Server.State.Parameters.Get("root.Image.I0.Appearance.Compression"));
            Assert.Contains("root.Network.HostName=renamed", report);
        }

        [Fact]
        public async Task Reports_connectivity_for_good_and_wrong_credentials()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IHttpConnectivityClient>();

            var good = await client.GetBasicDeviceInformationConnectivityAsync(camera.Device(), CancellationToken.None);
            // With a wrong password the device still answers, so the result separates reachability
            // from authorization.
            var wrong = await client.GetBasicDeviceInformationConnectivityAsync(camera.Device(password: "wrong"), CancellationToken.None);

            Assert.True(good.IsConnectable && good.IsAuthorized && good.IsAdminAuthorized);
            Assert.Equal("ACCC8E000001", good.SerialNumber);
            Assert.True(wrong.IsConnectable);
            Assert.False(wrong.IsAuthorized);
        }

        [Fact]
        public async Task Assigns_a_static_address_and_then_dhcp()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IAssignIPClient>();
            var parameters = camera.Server.State.Parameters;

            await client.SetStaticIpAsync(camera.Device(), "10.0.0.5", "255.255.255.0", "10.0.0.1", CancellationToken.None);
            // Both values are read from the server's parameter store before DHCP is turned on,
            // because enabling DHCP rewrites BootProto.
            string staticProto = parameters.Get("root.Network.BootProto");
            string address = parameters.Get("root.Network.IPAddress");
            // The router is read back through the IPv4 client, which checks the same setting
            // through a second API.
            var router = (await container.Resolve<IIpv4Client>().GetIpv4ConfigurationAsync(camera.Device(), CancellationToken.None)).DefaultRouter;
            await client.EnableDhcpAsync(camera.Device(), CancellationToken.None);

            Assert.Equal("none", staticProto);
            Assert.Equal("10.0.0.5", address);
            Assert.Equal("10.0.0.1", router);
            Assert.Equal("dhcp", parameters.Get("root.Network.BootProto"));
            Assert.Equal("yes", parameters.Get("root.Network.Resolver.ObtainFromDHCP"));
        }
    }
}
