/*
 * Checks capture modes, the call service, MQTT, mDNS service discovery, the owner authentication
 * key and the remote service against the camera server from CameraFixture. Clients come either
 * from a container built per test or from the static providers for calls and MQTT. The error cases
 * check how each client turns a device refusal into an exception. The call client raises a
 * BranenorException with the code in its message, MQTT raises a typed error code, and mDNS raises
 * a BranenorProtocolException.
 */
using global::IxtaLin;
using global::IxtaLin.CallService;
using global::IxtaLin.CaptureMode;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.MulticastDnsServiceDiscovery;
using global::IxtaLin.Mqtt;
using global::IxtaLin.Mqtt.Properties;
using global::IxtaLin.Oak;
using global::IxtaLin.RemoteService;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>Capture modes, calls, MQTT, mDNS-SD, OAK and the remote service against the camera stand-in.</summary>
    public class ServicesTests
    {
        /// <summary>
        /// Uses the same recipe as the other test classes but scans the assembly of
        /// ICaptureModeClient. The capture mode, mDNS, OAK and remote service clients are resolved
        /// from this container.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(ICaptureModeClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        /// <summary>
        /// Returns the server's ServicesState, so tests can compare client results with what the
        /// server holds or recorded.
        /// </summary>
        private static ServicesState Services(CameraFixture camera) => camera.Server.State.Feature<ServicesState>();

        [Fact]
        public async Task Lists_the_capture_modes_with_the_one_in_use()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            var modes = await container.Resolve<ICaptureModeClient>().GetCaptureModesAsync(camera.Device(), CancellationToken.None);

            // The ids are expected in order, 0 then 1, so modes[0] and modes[1] below refer to
            // those ids.
            Assert.Equal(new[] { 0, 1 }, modes.Select(m => m.CaptureModeId));
            Assert.True(modes[0].Enabled);
            Assert.Equal("2560x1440 25 fps", modes[1].Description);
        }

        [Fact]
        public async Task Reads_call_statuses_and_terminates_a_call()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = CallServiceClientProvider.Provide();
            var device = camera.Device();

            // Null means no id filter, so all calls are listed. Single expects the server to start
            // with exactly one call.
            var before = Assert.Single(await client.GetCallStatusesAsync(device, null, CancellationToken.None));
            await client.TerminateCallAsync(device, "call-1", CancellationToken.None);
            // Filtering by call-1 after termination shows that the call stays listed with a
            // Terminated state instead of disappearing.
            var after = Assert.Single(await client.GetCallStatusesAsync(device, new[] { "call-1" }, CancellationToken.None));

            Assert.Equal(CallState.Active, before.CallState);
            Assert.Equal(CallDirection.Incoming, before.Direction);
            Assert.Equal(CallState.Terminated, after.CallState);
        }

        [Fact]
        public async Task Terminating_a_call_the_device_does_not_know_is_an_error()
        {
            await using var camera = await CameraFixture.StartAsync();

            // An unknown call id is expected to fail with the base exception type, whose message
            // includes the device's numeric error code.
            var error = await Assert.ThrowsAsync<BranenorException>(() =>
                CallServiceClientProvider.Provide().TerminateCallAsync(camera.Device(), "call-9", CancellationToken.None));

            Assert.Contains("2104", error.Message);
        }

        [Fact]
        public async Task Configures_activates_and_reads_the_mqtt_client_and_refuses_a_server_without_host()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = MqttClientProvider.Provide();
            var device = camera.Device();
            // The positional arguments leave most optional parts null. The test checks host
            // broker.local, client id camera-1, and the password, which must not come back in the
            // status.
            var configuration = new ConfigureClientProperty(new ServerProperty("tcp", "broker.local", 1883, null, null), null, null, "user", "secret", null, "camera-1", 60, 10, true, true, "cameras/1", null, null, null, new SslProperty(false, null, null));

            await client.ConfigureClientAsync(device, configuration, CancellationToken.None);
            // Activation follows configuration, so the status read next reflects both.
            await client.ActivateClientAsync(device, CancellationToken.None);
            var status = await client.GetClientStatusAsync(device, CancellationToken.None);

            Assert.Equal("active", status.Status.State);
            Assert.Equal("broker.local", status.Config.Server.Host);
            Assert.Equal("camera-1", status.Config.ClientId);
            // The password set above is expected to be absent from the status read back.
            Assert.Null(status.Config.Password);
            // A server with an empty host is refused with a typed MQTT error code rather than a
            // generic protocol exception.
            var error = await Assert.ThrowsAsync<BranenorMqttErrorCodeException>(() => client.ConfigureClientAsync(device,
                new ConfigureClientProperty(new ServerProperty("tcp", "", 1883, null, null), null, null, null, null, null, "c", 60, 10, true, true, null, null, null, null, new SslProperty(false, null, null)), CancellationToken.None));
            Assert.Equal(MqttErrorCode.RequiredParameterMissingOrInvalid, error.ErrorCode);
        }

        [Fact]
        public async Task Sets_and_reads_the_mdns_configuration_and_refuses_an_empty_name()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IMulticastDnsServiceDiscoveryClient>();
            var device = camera.Device();

            // Both values set here, Enabled false and the friendly name, are read back below.
            await client.SetMdnssdConfigurationAsync(device, new MdnssdConfiguration { Enabled = false, FriendlyName = "Lobby" }, CancellationToken.None);
            var read = await client.GetMdnssdInfoAsync(device, CancellationToken.None);

            Assert.False(read.Enabled);
            Assert.Equal("Lobby", read.FriendlyName);
            // A name made only of whitespace counts as empty and is refused with a protocol
            // exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.SetMdnssdConfigurationAsync(device, new MdnssdConfiguration { FriendlyName = " " }, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_owner_authentication_key()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();

            string oak = await container.Resolve<IOakClient>().GetOakAsync(camera.Device(), CancellationToken.None);

            // Compared with the key the server holds rather than with a literal, so the test does
            // not depend on its value.
            Assert.Equal(Services(camera).Oak, oak);
        }

        [Fact]
        public async Task Sets_the_remote_service_state_and_proxy()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IRemoteServiceClient>();
            var device = camera.Device();

            // OneClick is expected to reach the server as oneclick, the text the state holds
            // afterwards.
            await client.SetConfigAsync(device, RemoteServiceState.OneClick, CancellationToken.None);
            await client.SetProxyAsync(device, new SetProxyParameters("proxy.local", 3128, "p", "pw", "basic"), CancellationToken.None);

            Assert.Equal("oneclick", Services(camera).RemoteServiceState);
            // The proxy settings are read from the server state by key. The cast turns the stored
            // entry into a string for the comparison.
            Assert.Equal("proxy.local", (string)Services(camera).Proxy["server"]);
        }
    }
}
