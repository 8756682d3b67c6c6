/*
 * Tests the past event and past media pull clients against the camera fixture. Event notifications
 * for one producer are fetched in two pages. The pages are checked for the more-items flag, the
 * producer name and distinct contents. Media information is then looked up for one source, and the
 * recording's id is used to find its stream URL, which must point at the fixture's own port.
 */
using global::IxtaLin;
using global::IxtaLin.NetworkStorage;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class PastPullTests
    {
        [Fact]
        public async Task Pulls_the_events_of_one_producer_in_pages()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IPastEventPullClient>();
            var device = camera.Device();

            // maxItems 1 makes the first page hold a single event and report that more exist.
            // Starting at index 1 then returns the rest, which here is exactly one event.
            var first = await client.GetEventNotificationsAsync(device, new GetEventNotificationsRequest(new[] { "ExternalTrigger" }, maxItems: 1), CancellationToken.None);
            var second = await client.GetEventNotificationsAsync(device, new GetEventNotificationsRequest(new[] { "ExternalTrigger" }, startIndex: 1), CancellationToken.None);

            Assert.True(first.MoreItems);
            Assert.False(second.MoreItems);
            Assert.All(first.Items.Concat(second.Items), e => Assert.Equal("ExternalTrigger", e.EventProducer));
            // The two pages must not return the same notification, so paging really advances.
            Assert.NotEqual(first.Items.Single().EventNotification, second.Items.Single().EventNotification);
            // A start index of 5 with no producer filter is refused with a protocol exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.GetEventNotificationsAsync(device, new GetEventNotificationsRequest(startIndex: 5), CancellationToken.None));
        }

        [Fact]
        public async Task Reads_media_information_then_finds_a_recordings_stream()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IPastMediaPullClient>();
            var device = camera.Device();

            var media = await client.GetMediaInformationAsync(device, new GetMediaInformationRequest(new[] { "Camera1" }), CancellationToken.None);
            // Two media items come back for the source, and only the one typed Recording is used
            // to find a stream.
            var recording = media.Items.Single(m => m.MediaType == "Recording");
            var stream = await client.FindMediaStreamAsync(device, new FindMediaStreamRequest(recording.MediaId), CancellationToken.None);

            Assert.Equal(2, media.Items.Count);
            Assert.Equal(1920u, recording.MediaInformation.Video.Width);
            // The expected URL is built from the fixture's actual port, so the test does not
            // depend on a fixed port number.
            Assert.Equal($"rtsp://127.0.0.1:{camera.Server.Port}/telvonex-media/media.amp?mediaid={recording.MediaId}", stream.MediaStreamUrl.ToString());
            // A media id the fixture does not hold is refused, and the message names the error.
            var missing = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.FindMediaStreamAsync(device, new FindMediaStreamRequest(99), CancellationToken.None));
            Assert.Contains("MediaIdNotFound", missing.Message);
        }
    }
}
