/*
 * Exercises two diagnostic clients against a camera fixture started fresh in each test. The ping
 * client must report a listening port as reachable and a port known to be closed as unreachable.
 * The lens parameter client's reply is checked field by field.
 */
using System.Net;
using System.Net.Sockets;
using global::IxtaLin.LensParameters;
using global::IxtaLin.PingTest;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class DiagnosticsTests
    {
        [Fact]
        public async Task The_device_pings_an_open_port_and_reports_a_closed_one()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IPingTestClient>();
            // Binding to port 0 lets the OS pick a free port. Stopping the listener right away
            // leaves a port number with nothing listening on it, so the second ping has a closed
            // target.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            uint closedPort = (uint)((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            Assert.True(await client.PingAsync(camera.Device(), "127.0.0.1", CancellationToken.None, (uint)camera.Server.Port));
            Assert.False(await client.PingAsync(camera.Device(), "127.0.0.1", CancellationToken.None, closedPort));
        }

        [Fact]
        public async Task Reads_the_lens_parameters_with_the_optical_centre_from_polar_coordinates()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();

            var lens = await container.Resolve<ILensParamClient>().GetLensParamAsync(camera.Device(), CancellationToken.None);

            Assert.Equal((-0.31, 0.12, -0.02), (lens.RadialDistortionX, lens.RadialDistortionY, lens.RadialDistortionZ));
            // The optical centre is compared to six decimal places, so floating-point rounding in
            // the computed value does not fail the assertion.
            Assert.Equal(0, lens.OpticalCenterX, 6);
            Assert.Equal(12.5, lens.OpticalCenterY, 6);
        }
    }
}
