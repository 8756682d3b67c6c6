/*
 * Tests the PTZ and autotracking clients against the camera fixture. The first test stores a
 * preset after zooming, moves and zooms away, then recalls the preset and checks that the zoom
 * comes back. It also reads pan and tilt from the fixture's own state. The second test sets raw
 * parameters and reads them back through both the typed position and a parameter query. The third
 * sets a target through one autotracking client and checks the fixture state, then expects the
 * other client to refuse an unknown object id.
 */
using System.Collections.Specialized;
using global::IxtaLin;
using global::IxtaLin.Ptz;
using global::IxtaLin.PtzAutotracking;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class PtzTests
    {
        [Fact]
        public async Task Moves_zooms_stores_and_recalls_a_preset()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IPtzClient>();
            var source = camera.VideoSource();

            var capabilities = await client.GetPtzCapabilitiesAsync(source, CancellationToken.None);
            // Zoom steps are relative, and the asserted values imply a starting zoom of 1. Adding
            // 500 gives 501, which the preset stores; subtracting 300 later gives 201.
            await client.ZoomAsync(source, 500, CancellationToken.None);
            await client.AddPresetAsync(source, "Door", CancellationToken.None);
            var presets = await client.GetPresetsAsync(source, CancellationToken.None);
            await client.MoveAsync(source, PtzDirection.UpLeft, CancellationToken.None);
            await client.ZoomAsync(source, -300, CancellationToken.None);
            await client.AutofocusAsync(source, AutoFocusOnOff.Off, CancellationToken.None);
            var moved = await client.GetPtzPositionAsync(source, CancellationToken.None);
            // The preset is found by its name in the returned map and recalled by its key.
            await client.GotoPresetAsync(source, presets.Single(p => p.Value == "Door").Key, CancellationToken.None);
            var recalled = await client.GetPtzPositionAsync(source, CancellationToken.None);
            await client.RemovePresetAsync(source, "Door", CancellationToken.None);

            Assert.True(capabilities.IsPtzSupported && capabilities.IsZoomSupported && capabilities.IsFocusSupported);
            Assert.Equal((201, false), (moved.Zoom, moved.Autofocus));
            Assert.Equal(501, recalled.Zoom);
            // Only Home must remain once the Door preset is removed.
            Assert.Equal(new[] { "Home" }, await client.GetPresetNamesAsync(source, CancellationToken.None));
            // Pan and tilt are read directly from the fixture's PTZ state after the up-left move
            // and the preset recall.
            Assert.Equal((0, 0), (camera.Server.State.Feature<PtzCgi.State>().Pan, camera.Server.State.Feature<PtzCgi.State>().Tilt));
        }

        [Fact]
        public async Task Sets_an_absolute_position_iris_and_brightness_and_reads_them_back()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IPtzClient>();
            var source = camera.VideoSource();

            // All values are sent as strings. Setting autoiris to off must read back as AutoIris
            // false in the typed position.
            await client.SetParametersAsync(source, new NameValueCollection { ["pan"] = "45", ["tilt"] = "-20", ["zoom"] = "3000", ["focus"] = "1200", ["iris"] = "700", ["autoiris"] = "off", ["brightness"] = "6500" }, CancellationToken.None);
            var position = await client.GetPtzPositionAsync(source, CancellationToken.None);
            var parameters = await client.GetParametersAsync(source, new NameValueCollection { ["query"] = "position" }, CancellationToken.None);

            Assert.Equal((3000, 1200, 6500, false), (position.Zoom, position.Focus, position.Brightness, position.AutoIris));
            Assert.Equal(("45", "-20", "700"), (parameters["pan"], parameters["tilt"], parameters["iris"]));
            // A query value the fixture does not recognise is refused with a protocol exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.GetParametersAsync(source, new NameValueCollection { ["query"] = "positions" }, CancellationToken.None));
        }

        [Fact]
        public async Task Sets_an_autotracking_target_the_tracker_knows_on_either_path()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var device = camera.Device();

            await container.Resolve<IPtzAutotrackingClient>().SetAutotrackingTargetAsync(device, 12, CancellationToken.None);
            // The V3 client is the second path, and id 99 is not an object the tracker knows, so
            // the call fails with InvalidObjectId.
            var unknown = await Assert.ThrowsAsync<BranenorProtocolException>(() => container.Resolve<IPtzAutotrackingV3Client>().SetAutotrackingTargetAsync(device, 99, CancellationToken.None));

            Assert.Equal(12, camera.Server.State.Feature<PtzAutotrackingCgi.State>().Target);
            Assert.Contains("InvalidObjectId", unknown.Message);
        }
    }
}
