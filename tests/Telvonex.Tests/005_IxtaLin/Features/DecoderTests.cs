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
            var view = new DecoderView(10, new[] { new DecoderSegment(source.MediaSourceId, default, new DecoderPane(0, 0, 1, 1)) });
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

            var error = await Assert.ThrowsAsync<BranenorDecoderErrorCodeException>(() =>
                container.Resolve<IDecoderClient>().PlaySequenceAsync(camera.Device(), 99, 5, CancellationToken.None));

            Assert.Equal(2104, (int)error.ErrorCode);
        }
    }
}
