/*
 * Drives the decoder client against an in-process camera server: media sources, view sequences,
 * playback and error codes. A second namespace covers the older view configuration client in the
 * same way. Sources must be set before a sequence is built, because a view refers to a source by
 * the id the device assigned. Device error codes come back as typed exceptions that carry the
 * code.
 */
using global::IxtaLin.Decoder;
using global::IxtaLin.Decoder.Properties;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class DecoderTests
    {
        [Fact]
        public async Task Adds_media_sources_builds_plays_and_deletes_a_sequence()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IDecoderClient>();
            var device = camera.Device();

            var capabilities = await client.GetDecoderCapabilitiesAsync(device, CancellationToken.None);
            await client.SetMediaSourcesAsync(device, new[] { new MediaSource(0, new MediaStreams("cam-1", "Stand-in", 0, videoUri: new Uri("rtsp://127.0.0.1/stream")), name: "Entrance") }, CancellationToken.None);
            var source = (await client.GetMediaSourcesAsync(device, CancellationToken.None)).Single();
            // The view lasts 10 and holds one segment that refers to the source by the id the
            // device returned.
            var view = new DecoderView(10, new[] { new DecoderSegment(source.MediaSourceId, default, new DecoderPane(0, 0, 1, 1)) });
            // The same view is used twice, so the listed sequence duration should be 10 + 10 = 20.
            long sequenceId = await client.SetSequenceAsync(device, "lobby", new[] { view, view }, CancellationToken.None);
            var sequence = (await client.ListSequencesAsync(device, CancellationToken.None)).Single();
            await client.PlaySequenceAsync(device, sequenceId, null, CancellationToken.None);
            await client.StopSequenceAsync(device, CancellationToken.None);
            await client.DeleteSequenceAsync(device, sequenceId, CancellationToken.None);

            Assert.Equal(16, capabilities.MaxStreams);
            Assert.Equal("Entrance", source.Name);
            Assert.Equal(("lobby", 20L), (sequence.Name, sequence.Duration));
            Assert.Empty(await client.ListSequencesAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task A_device_error_code_becomes_the_decoder_exception_with_its_code()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();

            // Playing a sequence id that does not exist makes the device reply with an error code,
            // and the client raises it as the decoder exception.
            var error = await Assert.ThrowsAsync<BranenorDecoderErrorCodeException>(() =>
                container.Resolve<IDecoderClient>().PlaySequenceAsync(camera.Device(), 99, 5, CancellationToken.None));

            // The error code is an enum, so it is cast to int to compare it with the device's
            // number.
            Assert.Equal(2104, (int)error.ErrorCode);
        }
    }
}

namespace Telvonex.Tests.IxtaLin.Features
{
    using global::IxtaLin.Decoder.PropertiesV1;

    /// <summary>
    /// Covers the older decoder client: one valid view configuration and one that the device
    /// rejects with an error for each segment.
    /// </summary>
    public class DecoderV1Tests
    {
        [Fact]
        public async Task Sets_a_view_configuration_and_reports_each_segment_error()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IDecoderClientV1>();
            var panes = new List<PaneModel> { new(1, 0, 1, 0, 1) };
            var streams = new List<StreamModel> { new(1, new Uri("rtsp://127.0.0.1/stream"), "h264", "aac", "root", "pass") };

            var capabilities = await client.GetCapabilitiesAsync(camera.Device(), CancellationToken.None);
            // View 1 has a segment that uses stream 1, which is in the stream list, so the
            // configuration is accepted and gets id 1.
            var set = await client.SetViewConfigurationAsync(camera.Device(), new SetViewModel(panes, streams, new List<ViewModel> { new(1, 10, new List<SegmentModel> { new(1, 1) }) }), CancellationToken.None);
            var error = await Assert.ThrowsAsync<BranenorDecoderErrorsExceptionV1>(() =>
                client.SetViewConfigurationAsync(camera.Device(), new SetViewModel(panes, streams, new List<ViewModel> { new(2, 10, new List<SegmentModel> { new(7, 1) }) }), CancellationToken.None));

            Assert.Equal(16, capabilities.MaxStreams);
            Assert.Equal(1, set.ConfigurationId);
            var only = Assert.Single(error.Errors);
            Assert.Equal((DecoderErrorCodeV1.IllegalStreamId, 7, 2), (only.ErrorCode, only.StreamId, only.ViewId));
        }
    }
}
