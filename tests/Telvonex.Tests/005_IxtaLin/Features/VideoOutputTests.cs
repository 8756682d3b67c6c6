/*
 * Drives the video output client through source selection, sequence timing, quad view, rotation,
 * mirroring, and text and image overlays, reading each change back. The first test runs all its
 * steps in one order on one device, so later reads see earlier writes, and it keeps its assertions
 * until the end. The image overlay test does the same for the image overlay and for the per-source
 * image settings map. The last test shows that an error reply from the device becomes a
 * BranenorProtocolException carrying the device's text.
 */
using global::IxtaLin;
using global::IxtaLin.VideoOutput;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class VideoOutputTests
    {
        [Fact]
        public async Task Switches_source_sequence_quad_view_rotation_mirroring_and_overlay()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IVideoOutputClient>();
            var device = camera.Device();

            var version = await client.GetSchemaVersionAsync(device, CancellationToken.None);
            var sources = await client.GetVideoSourcesAsync(device, CancellationToken.None);
            // The assertion below expects the third listed source to have Id 3 and to be the only
            // active one after this call.
            await client.SetVideoSourceAsync(device, sources[2], CancellationToken.None);
            var active = (await client.GetVideoSourcesAsync(device, CancellationToken.None)).Single(s => s.Active);
            // Each entry pairs a source id with a duration. The assertion reads back 15 for source
            // 4.
            await client.SetSequenceAsync(device, new[] { new VideoSourceSequenceDuration(3, 5), new VideoSourceSequenceDuration(4, 15) }, CancellationToken.None);
            var sequence = await client.GetSequencePartDurationsAsync(device, CancellationToken.None);
            // Four ids make up the quad layout. The test checks only that QuadView then reads as
            // an active mode, not the order of the ids.
            await client.SetQuadViewAsync(device, new uint[] { 4, 3, 2, 1 }, CancellationToken.None);
            var modes = await client.GetActiveModeAsync(device, CancellationToken.None);
            // The two flags after 180 are not checked. Only the degrees of the rotation marked
            // active are read back.
            await client.SetRotationAsync(device, new Rotation(180, true, false), CancellationToken.None);
            // Mirroring is read before the set, so the test proves that the setter changed it from
            // false to true.
            bool mirroringBefore = await client.GetMirroringAsync(device, CancellationToken.None);
            await client.SetMirroringAsync(device, true, CancellationToken.None);
            // The current overlay is read first because its lists of available colours and
            // positions are passed back unchanged in the new TextOverlay.
            var overlay = await client.GetTextOverlayAsync(device, CancellationToken.None);
            await client.SetTextOverlayAsync(device, new TextOverlay(OverlayBackgroundColor.Black, OverlayTextColor.White, true, false, OverlayPosition.Bottom, "Lobby", true,
                overlay.AvailableBackgroundColors, overlay.AvailableTextColors, overlay.AvailablePositions), CancellationToken.None);
            var changedOverlay = await client.GetTextOverlayAsync(device, CancellationToken.None);

            Assert.Equal(new Version(1, 3), version);
            Assert.Equal(3, active.Id);
            Assert.Equal(new uint[] { 15 }, sequence.Where(s => s.Id == 4).Select(s => s.Duration));
            Assert.True(modes[VideoOutputMode.QuadView]);
            Assert.Equal(180, (await client.GetRotationAsync(device, CancellationToken.None)).Single(r => r.IsActive).Degrees);
            Assert.False(mirroringBefore);
            Assert.True(await client.GetMirroringAsync(device, CancellationToken.None));
            Assert.Equal((OverlayBackgroundColor.Black, OverlayPosition.Bottom, "Lobby", true), (changedOverlay.SelectedBackgroundColor, changedOverlay.Position, changedOverlay.OverlayText, changedOverlay.ClockEnabled));
        }

        [Fact]
        public async Task Sets_the_image_overlay_and_which_sources_use_the_image_settings()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IVideoOutputClient>();
            var device = camera.Device();

            await client.SetImageOverlayAsync(device, new ImageOverlay(true, 40, 60, "/etc/overlays/logo.png"), CancellationToken.None);
            // This marks source 2 as using the image settings. The map read back is expected to
            // hold four sources, with only key 2 set to true.
            await client.UseImageSettingsForVideoOutputAsync(device, 2, true, CancellationToken.None);
            var overlay = await client.GetImageOverlayAsync(device, CancellationToken.None);
            var usesImageSettings = await client.GetIsVideoOutputUsingImageSettingsAsync(device, CancellationToken.None);

            Assert.Equal((true, 40, 60, "/etc/overlays/logo.png"), (overlay.Enabled, overlay.XPosition, overlay.YPosition, overlay.ImagePath));
            Assert.Equal(new[] { 2 }, usesImageSettings.Where(s => s.Value).Select(s => s.Key));
            Assert.Equal(4, usesImageSettings.Count);
        }

        [Fact]
        public async Task A_device_error_reply_becomes_a_protocol_exception()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();

            // The test expects the server to answer this unknown source with an error text, which
            // the client puts into the exception message.
            var error = await Assert.ThrowsAsync<BranenorProtocolException>(() =>
                container.Resolve<IVideoOutputClient>().SetVideoSourceAsync(camera.Device(), new VideoSource("gone", 9, false), CancellationToken.None));

            Assert.Contains("No such video source", error.Message);
        }
    }
}
