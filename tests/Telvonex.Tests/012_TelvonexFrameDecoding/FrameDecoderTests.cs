/*
 * Tests FrameDecoder argument checks and its missing-library error. DecodeManyBitmaps must reject
 * an empty frame list, an empty list of wanted times, a group that starts with a predicted frame,
 * and any call after Dispose. Initialize with an MJPEG type, where the native decoder libraries
 * are absent, must throw NotSupportedException naming the library it looked for. The collection
 * keeps these tests from running in parallel with other tests that use FFmpeg.
 */
using SkiaSharp;
using Telvonex.Core.Contracts;
using Telvonex.FrameDecoding;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.MediaExceptions;
using Xunit;

namespace Telvonex.Tests.FrameDecoding
{
    [Collection("FFmpeg")]
    public class FrameDecoderTests
    {
        /// <summary>
        /// Builds a video frame of the given type whose timestamp differs only in seconds, around a
        /// fixed four-byte payload.
        /// </summary>
        private static MediaFrame Frame(FrameType type, int second) =>
            new MediaFrame(MajorFormat.Video, type, false, new DateTime(2024, 1, 1, 0, 0, second, DateTimeKind.Utc), new DataSpan(new byte[] { 0, 0, 1, 0x65 }));

        [Fact]
        public void GroupOfPicturesMustBeGivenAndStartAtASyncPoint()
        {
            using var decoder = new FrameDecoder(null, null);
            var times = new[] { new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc) };
            Action<(SKBitmap, DateTime)> ignore = _ => { };

            Assert.Throws<ParameterException>(() => decoder.DecodeManyBitmaps(Array.Empty<MediaFrame>(), times, ignore));
            Assert.Throws<ParameterException>(() => decoder.DecodeManyBitmaps(new[] { Frame(FrameType.KeyFrame, 0) }, Array.Empty<DateTime>(), ignore));
            // A group of pictures must begin at a key frame, so a predicted first frame is refused
            // with a message naming the sync point.
            var e = Assert.Throws<GeneralMediaException>(() => decoder.DecodeManyBitmaps(new[] { Frame(FrameType.PredictedFrame, 0) }, times, ignore));
            Assert.Contains("syncpoint", e.Message);

            decoder.Dispose();
            Assert.Throws<ObjectDisposedException>(() => decoder.DecodeManyBitmaps(new[] { Frame(FrameType.KeyFrame, 0) }, times, ignore));
        }

        [Fact]
        public void WithoutTheFfmpeg7LibrariesInitializeSaysSo()
        {
            var mediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();
            using var decoder = new FrameDecoder(mediaTypeService, null);

            var e = Assert.Throws<NotSupportedException>(() =>
                decoder.Initialize(mediaTypeService.CreateMjpegVideoType(new Resolution(320, 240)), MatrixCoefficient.Bt601));
            Assert.Contains("libavcodec.so.61", e.Message);
        }
    }
}
