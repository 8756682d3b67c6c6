/*
 * Tests the parameter client: reading a group under Basic and Digest authentication, setting
 * values with a partial refusal, adding and removing a numbered group, reading the definition
 * tree, and a wrong password. The client comes from ParamClientProvider. Results are checked both
 * through the client and by reading the camera server's parameter store directly.
 */
using System.Collections.Specialized;
using global::IxtaLin;
using global::IxtaLin.Param;
using global::IxtaLin.Param.ParameterDefinitions;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    public class ParamClientTests
    {
        [Theory]
        [InlineData(CameraAuth.Basic)]
        [InlineData(CameraAuth.Digest)]
        public async Task Reads_a_parameter_group_after_answering_the_challenge(CameraAuth auth)
        {
            // The fixture starts the server with the chosen scheme, and the device below uses the
            // matching security mode. Each case therefore answers one kind of challenge.
            await using var camera = await CameraFixture.StartAsync(auth);
            var client = ParamClientProvider.Provide();

            // Asking for the group prefix returns that group's parameters keyed by full name, as
            // the keys checked next show.
            var values = await client.GetParametersAsync(camera.Device(mode: auth == CameraAuth.Digest ? BranenorSecurityMode.HttpDigest : BranenorSecurityMode.HttpBasic), UserGroup.Admin, new[] { "Image.I0.Appearance" }, CancellationToken.None);

            Assert.Equal("1920x1080", values["Image.I0.Appearance.Resolution"]);
            Assert.Equal("30", values["Image.I0.Appearance.Compression"]);
        }

        [Fact]
        public async Task Sets_a_parameter_and_reports_the_names_the_device_refuses()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = ParamClientProvider.Provide();
            var device = camera.Device();

            // The test expects a set of this sensor value at Operator level to succeed.
            await client.SetParametersAsync(device, UserGroup.Operator, new NameValueCollection { { "ImageSource.I0.Sensor.Brightness", "80" } }, CancellationToken.None);
            // One name in this pair is refused and the other accepted. The exception lists only
            // the refused name, and the host name is still expected to be stored, so a partial
            // failure keeps the accepted value.
            var error = await Assert.ThrowsAsync<SetParametersException>(() =>
                client.SetParametersAsync(device, UserGroup.Admin, new NameValueCollection { { "Brand.ProdNbr", "X" }, { "Network.HostName", "cam2" } }, CancellationToken.None));

            Assert.Equal("80", camera.Server.State.Parameters.Get("ImageSource.I0.Sensor.Brightness"));
            Assert.Equal(new[] { "Brand.ProdNbr" }, error.FailedParameters);
            Assert.Equal("cam2", camera.Server.State.Parameters.Get("Network.HostName"));
        }

        [Fact]
        public async Task Adds_and_removes_a_group()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = ParamClientProvider.Provide();
            var device = camera.Device();

            string group = await client.AddParametersAsync(device, UserGroup.Admin, "Network", "interface", new NameValueCollection { { "Network.I.IPAddress", "10.0.0.2" } }, CancellationToken.None);
            var added = await client.GetParametersAsync(device, UserGroup.Admin, new[] { "Network." + group }, CancellationToken.None);
            await client.RemoveParametersAsync(device, UserGroup.Admin, new[] { "Network." + group }, CancellationToken.None);
            var removed = await client.GetParametersAsync(device, UserGroup.Admin, new[] { "Network." + group }, CancellationToken.None);

            Assert.Equal("I0", group);
            Assert.Equal("10.0.0.2", added["Network.I0.IPAddress"]);
            // After removal the same query returns an empty collection rather than throwing.
            Assert.Empty(removed);
            // Removing a group that does not exist is refused with a protocol exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.RemoveParametersAsync(device, UserGroup.Admin, new[] { "NoSuchGroup" }, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_parameter_definitions_as_a_typed_tree()
        {
            await using var camera = await CameraFixture.StartAsync();

            var tree = await ParamClientProvider.Provide().GetParameterDefinitionsAsync(camera.Device(), UserGroup.Admin, "Time", CancellationToken.None);

            // The Time filter leaves one group under the root. Its parameters are typed, so
            // ObtainFromDHCP comes back as a BoolParameter holding true, with its full dotted
            // name.
            var time = Assert.IsType<Group>(Assert.Single(tree.RootNode.Children));
            var dhcp = Assert.IsType<BoolParameter>(time.Children.OfType<Parameter>().Single(p => p.Name == "ObtainFromDHCP"));
            Assert.True(dhcp.Value);
            Assert.Equal("Time.ObtainFromDHCP", dhcp.FullName);
            Assert.Equal("Stand-in Camera", tree.Model);
        }

        [Fact]
        public async Task A_wrong_password_surfaces_as_invalid_credentials_with_the_serial_number()
        {
            await using var camera = await CameraFixture.StartAsync();

            // The device is built with the password "wrong". The test expects
            // InvalidCredentialsException with the device's serial number attached.
            var error = await Assert.ThrowsAsync<InvalidCredentialsException>(() =>
                ParamClientProvider.Provide().GetParametersAsync(camera.Device("wrong"), UserGroup.Admin, new[] { "Brand" }, CancellationToken.None));

            Assert.Equal("ACCC8E000001", error.SerialNumber);
        }
    }
}
