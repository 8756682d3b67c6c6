/*
 * Reads the device's control features and triggers one of them against an in-process camera
 * server. The container is built inline, the same way the shared fixture builds it. Before the
 * trigger, the chosen value is set on the parameter object the read returned. The test then checks
 * both the response the device sends back and the server's stored state.
 */
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.DeviceFeatureControl;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>The device's on-screen control features read and one triggered, against the camera stand-in.</summary>
    public class DeviceFeatureControlTests
    {
        [Fact]
        public async Task Reads_the_features_and_triggers_one_with_its_parameter()
        {
            await using var camera = await CameraFixture.StartAsync();
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(IDeviceFeatureClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            using var container = builder.Build();
            var client = container.Resolve<IDeviceFeatureClient>();

            // The server exposes one group with one feature that has a single range parameter, and
            // each Assert.Single fails if there are more.
            var group = Assert.Single(await client.GetDeviceFeaturesAsync(camera.Device(), CancellationToken.None));
            var wiper = Assert.Single(group.Features);
            var speed = Assert.IsType<RangeParameter>(Assert.Single(wiper.FeatureParameters));
            // The value is set on the parameter object the read returned, and triggering the
            // feature sends that value along with it.
            speed.SelectedValue = 3;
            var response = await client.TriggerDeviceFeatureAsync(camera.Device(), wiper, CancellationToken.None);

            Assert.Equal("en", group.Language);
            Assert.Equal(new[] { UserType.Admin, UserType.Operator }, wiper.Users);
            Assert.True(response.IsResponse);
            Assert.Equal("running at 3", response.Value);
            Assert.Equal(ResponseVmsHint.Display, response.ResponseVmsHint);
            // The server's own state confirms that the speed really arrived, beyond the text of
            // the response.
            Assert.Equal(3, camera.Server.State.Feature<FeatureControlState>().WiperSpeed);
        }
    }
}
