/*
 * Exercises the network settings client against the camera fixture. The client comes from its
 * provider rather than from the container. Settings are written with the set calls and read back
 * through a single network info call, whose system and device sections hold the results. Other
 * tests check the error text for a refused host name and for an unknown interface. They also check
 * that static IPv4 addresses reach the fixture's raw parameter store, and the results of switching
 * IPv6 off and of a WLAN station test.
 */
using global::IxtaLin;
using global::IxtaLin.NetworkSettings;
using global::IxtaLin.NetworkSettings.Parameters;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class NetworkSettingsTests
    {
        [Fact]
        public async Task Sets_host_name_resolver_and_proxy_and_reads_them_back()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = NetworkSettingsClientProvider.Provide();
            var device = camera.Device();

            await client.SetHostNameConfigurationAsync(device, new SetHostNameConfigurationParameters(false, "lobby-cam"), CancellationToken.None);
            await client.SetResolverConfigurationAsync(device, new SetResolverConfigurationParameters(false, new List<string> { "10.0.0.53" }), CancellationToken.None);
            await client.SetGlobalProxyAsync(device, new SetGlobalProxyParameters("http://proxy:3128", "", "localhost"), CancellationToken.None);
            // One info call returns the host name, the resolver and the proxy together, so all
            // three set calls above must have been applied before it.
            var info = await client.GetNetworkInfoAsync(device, CancellationToken.None);

            Assert.Equal("lobby-cam", info.System.Hostname.Hostname);
            Assert.Equal(new[] { "10.0.0.53" }, info.System.Resolver.NameServers);
            Assert.Equal("http://proxy:3128", info.System.GlobalProxies.HttpProxy);
        }

        [Fact]
        public async Task A_refused_host_name_reports_the_sub_code_description()
        {
            await using var camera = await CameraFixture.StartAsync();

            var error = await Assert.ThrowsAsync<BranenorProtocolException>(() =>
                NetworkSettingsClientProvider.Provide().SetHostNameConfigurationAsync(camera.Device(), new SetHostNameConfigurationParameters(false, "two words"), CancellationToken.None));

            Assert.Contains("Sub-Code: 100 (Parameter staticHostname error.)", error.Message);
        }

        [Fact]
        public async Task Sets_static_ipv4_addresses_that_the_network_info_lists_and_refuses_an_unknown_interface()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = NetworkSettingsClientProvider.Provide();

            // Two addresses are sent, with prefix lengths 24 and 25. The info listing is then
            // formatted as address/prefix, which gives the two strings asserted below.
            await client.SetIPv4AddressConfigurationAsync(camera.Device(), new SetIPv4AddressConfigurationParameters("eth0", global::IxtaLin.NetworkSettings.Types.IpAddressConfigurationModeType.Static, "192.0.2.1",
                new List<global::IxtaLin.NetworkSettings.Responses.StaticAddressConfigurationDto> { new("192.0.2.20", 24, "192.0.2.255"), new("198.51.100.7", 25, "198.51.100.127") }), CancellationToken.None);
            var ipv4 = (await client.GetNetworkInfoAsync(camera.Device(), CancellationToken.None)).Devices.Single(d => d.Name == "eth0").Ipv4;
            var unknown = await Assert.ThrowsAsync<BranenorProtocolException>(() =>
                client.SetIPv4AddressConfigurationAsync(camera.Device(), new SetIPv4AddressConfigurationParameters("eth1", global::IxtaLin.NetworkSettings.Types.IpAddressConfigurationModeType.Dhcp), CancellationToken.None));

            Assert.Equal(global::IxtaLin.NetworkSettings.Types.IpAddressConfigurationModeType.Static, ipv4.ConfigurationMode);
            Assert.Equal(new[] { "192.0.2.20/24", "198.51.100.7/25" }, ipv4.Addresses.Select(a => a.Address + "/" + a.PrefixLength));
            Assert.Equal("192.0.2.1", ipv4.DefaultRouter);
            // The fixture also stores the first address's prefix as a dotted mask: 24 leading one
            // bits give 255.255.255.0.
            Assert.Equal("255.255.255.0", camera.Server.State.Parameters.Get("Network.eth0.SubnetMask"));
            Assert.Contains("errorCode: 5000", unknown.Message);
        }

        [Fact]
        public async Task Turns_ipv6_off_and_tests_the_wlan_station_settings()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = NetworkSettingsClientProvider.Provide();

            await client.SetIPv6AddressConfigurationAsync(camera.Device(), new SetIPv6AddressConfigurationParameters("eth0", false), CancellationToken.None);
            var eth0 = (await client.GetNetworkInfoAsync(camera.Device(), CancellationToken.None)).Devices.Single(d => d.Name == "eth0");
            // A 30-second timeout is passed in. The fixture answers with a timeout result code
            // rather than throwing.
            var test = await client.TestWlanStationSettingsAsync(camera.Device(), "wlan0", CancellationToken.None, TimeSpan.FromSeconds(30));

            Assert.False(eth0.Ipv6.Enabled);
            Assert.Equal("AC-CC-8E-00-00-01", eth0.MacAddress);
            Assert.Equal(global::IxtaLin.NetworkSettings.Types.TestWlanStationSettingsResultCode.TimeoutConnectingToAccessPoint, test.Code);
        }
    }
}
