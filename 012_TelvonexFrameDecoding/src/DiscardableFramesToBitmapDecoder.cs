using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.FrameDecoding.Private;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.FrameDecoding
{
    /// <summary>
    ///     This should be kept as a singleton throughout the stream.
    /// </summary>
    public class DiscardableFramesToBitmapDecoder : IDisposable
    {
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private NativeDecoder nativeDecoder;
        private bool isDisposed;

        public DiscardableFramesToBitmapDecoder(ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        public Resolution Resolution => nativeDecoder.VideoInformation.Resolution;

        public AspectRatio ImageAspectRatio => nativeDecoder.ImageAspectRatio;

        public void Initialize(TelvonexMediaType videoType)
        {
            // Current-image fetching is always used, so HasImage and GetCurrentImage are allowed
            // on this decoder.
            nativeDecoder = new NativeDecoder(telvonexMediaTypeService, FrameDecoderOutput.Rgb24, videoType, useCurrentImageFetching: true);
        }

        /// <param name="fullGop">The complete GOP. Consecutive frames from the GOP must be provided for correct results.</param>
        /// <param name="timestamps">The timestamps for the wanted images. Need not be consecutive. Should be ordered by time.</param>
        /// <returns>Decoded images, in the same order as the timestamps.</returns>
        public IEnumerable<(Bitmap image, DateTime timestamp)> DecodeMany(IReadOnlyList<MediaFrame> fullGop, IReadOnlyList<DateTime> timestamps)
        {
            // At least one frame and one timestamp are required; with an empty GOP there would be
            // no last frame to clamp against.
            Parameter.Requires(fullGop.Count >= 1);
            Parameter.Requires(timestamps.Count >= 1);

            ThrowIfDisposed();

            var times = new Queue<DateTime>(timestamps);
            // Requested times later than the last frame of the GOP are clamped to its start time,
            // so they are answered with the final decoded image instead of never matching.
            DateTime maxTime = fullGop.Last().StartTime;

            DateTime currentTime = default;

            // Feed all frames and output all wanted images
            foreach (MediaFrame toDecode in fullGop)
            {
                nativeDecoder.DecodeMediaFrame(toDecode, out currentTime);
                // Several requested times can fall at or before one decoded frame, so every image
                // the decoder can give now is taken before the next frame goes in.
                while (CanTakeImage(times, maxTime, currentTime))
                {
                    // The current image is handed out once per matching timestamp, so two equal
                    // timestamps yield two bitmaps of the same picture.
                    yield return (nativeDecoder.GetCurrentImage(), times.Dequeue());
                }
            }

            // Flush and drain the whole decoder to get the remaining frames
            foreach ((Bitmap image, DateTime timestamp) in DrainOutput(times, maxTime, currentTime))
            {
                yield return (image, timestamp);
            }
        }

        /// <param name="fullGop">The complete GOP. Consecutive frames from the GOP must be provided for correct results.</param>
        public Bitmap DecodeOne(IReadOnlyList<MediaFrame> fullGop, DateTime timestamp)
        {
            // A default tuple comes back if nothing is yielded, giving null; when decoding fails,
            // DrainOutput throws instead.
            return DecodeMany(fullGop, new[] { timestamp }).FirstOrDefault().image;
        }

        public void SetToLowCpuUsage()
        {
            nativeDecoder.SetToLowCpuUsage();
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <param name="disposing">True if Dispose was explicitly called by the user.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                nativeDecoder.Dispose();
            }

            isDisposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private IEnumerable<(Bitmap image, DateTime timestamp)> DrainOutput(Queue<DateTime> times, DateTime maxTime, DateTime currentTime)
        {
            while (true)
            {
                // Should now be an image
                while (CanTakeImage(times, maxTime, currentTime))
                {
                    yield return (nativeDecoder.GetCurrentImage(), times.Dequeue());
                }

                // Further output without new input moves the decoded time forward; loop again to
                // serve timestamps that have now been reached.
                if (nativeDecoder.ProcessDecoderOutput(out currentTime))
                {
                    continue;
                }

                // Still more than one image in the decoder, flush it to get the images out.
                nativeDecoder.Flush();
                // After the flush, every remaining timestamp gets the current picture; if none is
                // held, the images cannot be produced and the call fails.
                while (!times.IsEmpty())
                {
                    if (!nativeDecoder.HasImage())
                    {
                        throw new GeneralMediaException("Could not decode all frames");
                    }

                    yield return (nativeDecoder.GetCurrentImage(), times.Dequeue());
                }
                yield break;
            }
        }

        /// <summary>
        /// A timestamp is ready once the decoded time has reached it, with times past the GOP
        /// clamped to the last frame, and the decoder holds a picture.
        /// </summary>
        private bool CanTakeImage(Queue<DateTime> times, DateTime maxTime, DateTime currentTime)
        {
            return !times.IsEmpty()
                   && (times.Peek() > maxTime ? maxTime : times.Peek()) <= currentTime
                   && nativeDecoder.HasImage();
        }
    }
}
