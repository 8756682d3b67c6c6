using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.Core.Text;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Interleaves media frames from different filters and write them to the output filter. In a stream containing
    /// data from different filters each filter may have its own notions of time. A good example is the RTP facility
    /// where the video and audio stream both have their own tables starting of a zero.
    /// 
    /// The interleaver demultiplexes streams from different filters and ensures the output stream contains enough data
    /// from every filter before emitting any data.
    /// 
    /// In the example of the RTP facility this would be the very varying bitrates of the compressed video and the
    /// constant bitrate of a native pcm stream.
    /// 
    /// Example: the input contains a video and an audio stream. We receive audio at 1Mbit/s but video frames are created
    /// every non-fixed 50ms. When a video frame is received it is cached by the interleaver. When 50 more Kbits of audio
    /// data is available the interleaver emits the cached video frame followed by the 50 Kbits of audio.
    /// 
    /// This is implemented by maintaining one buffer for each media type.
    ///  </summary>
    public class MediaFrameInterleaver : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// With the default of 100, the 101st queued frame of one format triggers the empty-queue
        /// cleanup in RemoveEmptyBuffersIfExceeded.
        /// </summary>
        private const int DefaultMaxLengthPerQueue = 100;
        private readonly ILog log = Log.Create();
        [NotNull]
        private readonly Dictionary<MajorFormat, Queue<MediaFrame>> queues = new Dictionary<MajorFormat, Queue<MediaFrame>>();
        [NotNull]
        private readonly List<MajorFormat> acceptedQueues = new List<MajorFormat>();
        [NotNull]
        private readonly Dictionary<MajorFormat, DateTime> latestTimestamps = new Dictionary<MajorFormat, DateTime>();
        private readonly int maxLengthPerQueue;
        [NotNull]
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();
        [NotNull]
        private readonly IMediaFrameInterleaverNotifier notifier;
        private IWriteFilter<MediaFrame> output;
        private MediaFrame mediaTypeFrame;
        private bool isStarted;
        private object syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameInterleaver" /> class.
        /// </summary>
        /// <param name="notifier">The notifier to receive notifications of status for the interleaver.</param>
        public MediaFrameInterleaver([NotNull] IMediaFrameInterleaverNotifier notifier)
            : this(notifier, DefaultMaxLengthPerQueue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameInterleaver" /> class.
        /// </summary>
        /// <param name="notifier">The notifier to receive notifications of status for the interleaver.</param>
        /// <param name="maxLengthPerQueue">The maximum number of frames that are allowed to exist in any queue.</param>
        public MediaFrameInterleaver([NotNull] IMediaFrameInterleaverNotifier notifier, int maxLengthPerQueue)
        {
            this.notifier = notifier;
            this.maxLengthPerQueue = maxLengthPerQueue;
        }

        /// <inheritdoc />
        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return this.output;
            }

            set
            {
                Asserter.Requires(this.output == null, "Output filter already set.");
                this.output = value;
            }
        }

        /// <summary>
        /// Returns TRUE if this frame is the first sample of video.
        /// </summary>
        /// <remarks>
        /// If there is no video in stream it always returns FALSE.
        /// </remarks>
        private bool IsFirstVideoFrame
        {
            get
            {
                // Removing the Video key only happens in Clear, so after a new MediaType frame the
                // next video frame must again be a sync point.
                return !this.latestTimestamps.ContainsKey(MajorFormat.Video);
            }
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);
            Asserter.Requires(this.isStarted);

            this.log.Trace($"Write {mediaItem}");

            // Until a MediaType frame has set up the queues every other frame, EndOfStream
            // included, is rejected.
            if (!this.FirstFrameIsMediaType(mediaItem))
            {
                throw new GeneralMediaException($"MajorFormat of first frame must be MediaType. Found {mediaItem.MajorFormat}");
            }

            switch (mediaItem.MajorFormat)
            {
                case MajorFormat.MediaType:
                    this.WriteMediaType(mediaItem);
                    break;
                case MajorFormat.Video:
                case MajorFormat.Audio:
                case MajorFormat.ApplicationData:
                    this.WriteMediaFrame(mediaItem);
                    break;
                case MajorFormat.EndOfStream:
                    // Queued frames are drained in start-time order before EndOfStream so nothing
                    // buffered is lost or written after it.
                    this.FlushAll();
                    this.output.Write(mediaItem);
                    break;
                case MajorFormat.StreamInfo:
                case MajorFormat.VideoInfo:
                    // Info frames bypass the queues and go out at once, so they can overtake data
                    // frames still buffered.
                    this.output.Write(mediaItem);
                    break;
                default:
                    throw new ArgumentException($"Unexpected MajorFormat: {mediaItem.MajorFormat}");
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            if (this.output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            this.log.Debug("Start");
            this.isStarted = true;

            this.output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            this.log.Debug("Stop");
            try
            {
                // A failure while draining is only logged so Clear and the output's Stop still
                // run.
                this.FlushAll();
            }
            catch (MediaException e)
            {
                IEnumerable<string> x;
                lock (this.queues)
                {
                    // Select is lazy, so the counts are read when string.Join runs outside the
                    // lock, not inside it.
                    x = this.queues.Select(data => $"{data.Key}:{data.Value.Count}");
                }
                Log.Info("Failed to flush all buffered media frames. Remaining frames: ({0}). {1}", string.Join(", ", x), e);
            }
            this.Clear();

            this.isStarted = false;
            this.output.Stop();
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            ICollection<MajorFormat> keyCollection;
            lock (this.syncRoot)
            {
                // Keys is a live view of the dictionary, so it is enumerated after the lock is
                // released.
                keyCollection = this.queues.Keys;
            }

            return new FilterInfo(
                nameof(MediaFrameInterleaver),
                this.GetHashCode(),
                new Dictionary<string, string>
                    {
                        { nameof(this.maxLengthPerQueue), $"{this.maxLengthPerQueue}" },
                        { "Accepted queues", string.Join(", ", this.acceptedQueues) },
                        { "Active queues", string.Join(", ", keyCollection) }
                    },
                this.Output.GetFilterInfo());
        }

        /// <summary>
        /// Initializes the queues after we got media type.
        /// </summary>
        /// <param name="mediaFrame">The media frame with media type.</param>
        private void InitQueues(MediaFrame mediaFrame)
        {
            this.mediaTypeFrame = mediaFrame;
            // Each announced format gets an accepted entry and an empty queue; a format missing
            // from the media type keeps no queue, so it never holds back the flush.
            var mediaTypes = this.telvonexMediaTypeService.GetMediaTypes(this.mediaTypeFrame);

            {
                if (this.telvonexMediaTypeService.TryGetVideoType(mediaTypes) != null)
                {
                    this.acceptedQueues.Add(MajorFormat.Video);
                    lock (this.syncRoot)
                    {
                        // Clear runs before this in WriteMediaType, so these checks only matter if
                        // a queue already exists for the format.
                        if (!this.queues.TryGetValue(MajorFormat.Video, out _))
                        {
                            this.queues.Add(MajorFormat.Video, new Queue<MediaFrame>());
                        }
                    }
                }
            }

            {
                if (this.telvonexMediaTypeService.TryGetAudioType(mediaTypes) != null)
                {
                    this.acceptedQueues.Add(MajorFormat.Audio);
                    lock (this.syncRoot)
                    {
                        if (!this.queues.TryGetValue(MajorFormat.Audio, out _))
                        {
                            this.queues.Add(MajorFormat.Audio, new Queue<MediaFrame>());
                        }
                    }
                }
            }

            {
                if (this.telvonexMediaTypeService.TryGetApplicationDataType(mediaTypes) != null)
                {
                    this.acceptedQueues.Add(MajorFormat.ApplicationData);
                    lock (this.syncRoot)
                    {
                        if (!this.queues.TryGetValue(MajorFormat.ApplicationData, out _))
                        {
                            this.queues.Add(MajorFormat.ApplicationData, new Queue<MediaFrame>());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears all state.
        /// </summary>
        private void Clear()
        {
            this.mediaTypeFrame = null;
            this.acceptedQueues.Clear();
            lock (this.syncRoot)
            {
                this.queues.Clear();
            }
            this.latestTimestamps.Clear();
        }

        /// <summary>
        /// Write media frame
        /// </summary>
        /// <param name="mediaFrame">A media frame not carrying a media type.</param>
        private void WriteMediaFrame(MediaFrame mediaFrame)
        {
            if (!this.acceptedQueues.Contains(mediaFrame.MajorFormat))
            {
                var formats = string.Join(", ", this.acceptedQueues);
                throw new GeneralMediaException($"Unexpected frame type: {mediaFrame.MajorFormat}. Expected frame types are: ({formats}).");
            }

            Queue<MediaFrame> queue;
            lock (this.syncRoot)
            {
                // A queue removed for overflow is recreated by the next frame of its format and
                // the notifier is told the buffer is back.
                if (!this.queues.TryGetValue(mediaFrame.MajorFormat, out queue))
                {
                    queue = new Queue<MediaFrame>();
                    this.queues.Add(mediaFrame.MajorFormat, queue);
                    this.notifier.NotifyInterleaverBufferRestored(mediaFrame.MajorFormat);
                }
            }

            // Checked before the timestamp is recorded, because that record decides whether this
            // video frame counts as the first.
            this.VerifySyncPoint(mediaFrame);

            this.latestTimestamps[mediaFrame.MajorFormat] = mediaFrame.StartTime;

            bool expectingMultipleFormats;
            lock (this.syncRoot)
            {
                // With only one queue there is nothing to interleave against, so frames skip
                // buffering and are written straight through.
                expectingMultipleFormats = this.ExpectingMultipleFormats();
            }

            if (expectingMultipleFormats)
            {
                queue.Enqueue(mediaFrame);
                this.RemoveEmptyBuffersIfExceeded(queue, mediaFrame.MajorFormat);
                // Flush only writes while every queue has a frame, so a silent format holds all
                // others until overflow removes its empty queue.
                this.Flush();
            }
            else
            {
                this.output.Write(mediaFrame);
            }
        }

        private void RemoveEmptyBuffersIfExceeded(Queue<MediaFrame> queueToCheckExceeded, MajorFormat exceededBufferMajorFormat)
        {
            // Nothing is done until this queue holds more than the limit; then every empty queue
            // except Video is dropped so the others can flush.
            if (queueToCheckExceeded.Count <= this.maxLengthPerQueue)
            {
                return;
            }

            lock (this.syncRoot)
            {
                var queueKeys = this.queues.Keys.ToList();
                foreach (var key in queueKeys)
                {
                    var queueToCheckRemovable = this.queues[key];
                    if (queueToCheckRemovable.Count <= 0)
                    {
                        // An empty video queue on overflow aborts with an exception instead of
                        // dropping video, since later frames would still wait for it.
                        if (key == MajorFormat.Video)
                        {
                            // An empty video queue is never removed.
                            this.ThrowQueueLengthExceeded(exceededBufferMajorFormat);
                        }

                        this.queues.Remove(key);
                        // The notification names the overflowing format first and the removed,
                        // empty format second.
                        this.notifier.NotifyInterleaverBufferRemove(exceededBufferMajorFormat, key);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the media type.
        /// </summary>
        /// <param name="mediaFrame">A media frame where MajorFormat is MediaType.</param>
        private void WriteMediaType(MediaFrame mediaFrame)
        {
            Asserter.Requires(mediaFrame.MajorFormat == MajorFormat.MediaType);

            // Frames buffered under the previous media type are written before the state is reset
            // and the new type is forwarded.
            this.FlushAll();
            this.Clear();
            this.InitQueues(mediaFrame);
            this.output.Write(mediaFrame);
        }

        /// <summary>
        /// Verifies the media frame is a sync point, if required.
        /// </summary>
        /// <param name="mediaFrame">The media frame to verify.</param>
        private void VerifySyncPoint(MediaFrame mediaFrame)
        {
            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.Video:
                    if (this.IsFirstVideoFrame && !mediaFrame.IsSyncPoint)
                    {
                        throw new GeneralMediaException($"First video frame must be sync point: {mediaFrame}");
                    }
                    break;

                // Every audio and application data frame must be a sync point; for video only the
                // first frame must be.
                case MajorFormat.Audio:
                case MajorFormat.ApplicationData:
                    RequireIsSyncPoint(mediaFrame);
                    break;
            }
        }

        private static void RequireIsSyncPoint(MediaFrame mediaFrame)
        {
            if (!mediaFrame.IsSyncPoint)
            {
                throw new GeneralMediaException($"This media frame must be a sync point: {mediaFrame}");
            }
        }

        private void ThrowQueueLengthExceeded(MajorFormat majorFormat)
        {
            IReadOnlyList<string> queueString;
            lock (this.syncRoot)
            {
                queueString = this.queues.Select(this.GetQueueInformation).ToArray();
            }

            throw new InterleaverQueueExceededMediaException(Txt.I(
                $"Max queue length for {majorFormat} ({this.maxLengthPerQueue}) is exceeded. ",
                $"Queues(MajorFormat:Length:LastWritten): ",
                $"{string.Join(", ", queueString)}."));
        }

        private string GetQueueInformation(KeyValuePair<MajorFormat, Queue<MediaFrame>> queue)
        {
            var lastStart = string.Empty;
            var majorFormat = queue.Key;
            if (this.latestTimestamps.TryGetValue(majorFormat, out var dateTime))
            {
                lastStart = Txt.I($":'{dateTime}'");
            }

            return Txt.I($"{majorFormat}:{queue.Value.Count}{lastStart}");
        }

        /// <summary>
        /// Flush frames to output as long as all queues have items.
        /// </summary>
        private void Flush()
        {
            lock (this.syncRoot)
            {
                while (this.AllQueuesHaveItems())
                {
                    this.WriteNextFromQueues(this.queues.Values);
                }
            }
        }

        /// <summary>
        /// Flush frames to output until all queues are empty.
        /// </summary>
        private void FlushAll()
        {
            lock (this.syncRoot)
            {
                while (this.SomeQueuesHaveItems())
                {
                    this.WriteNextFromQueues(this.queues.Values.Where(queue => queue.Count != 0));
                }
            }
        }

        /// <summary>
        /// Write the next frame from the queue with the lowest start time.
        /// </summary>
        private void WriteNextFromQueues(IEnumerable<Queue<MediaFrame>> queuesWithFrames)
        {
            // Min with this pairwise selector returns the queue whose head starts earliest; on
            // equal times the earlier queue in enumeration order wins.
            var selectedQueue = queuesWithFrames.Min(GetQueueWithLeastStartTime);
            this.output.Write(selectedQueue.Dequeue());
        }

        /// <summary>
        /// Helper method for the for the Min-function.
        /// </summary>
        /// <param name="queue1">Queue nr 1</param>
        /// <param name="queue2">Queue nr 2</param>
        /// <returns>The queue with lowest start time.</returns>
        private static Queue<MediaFrame> GetQueueWithLeastStartTime(Queue<MediaFrame> queue1, Queue<MediaFrame> queue2)
        {
            // Both queues must be non-empty; the callers only pass queues with items.
            return queue1.Peek().StartTime <= queue2.Peek().StartTime ? queue1 : queue2;
        }

        /// <summary>
        /// Returns TRUE if any queue has items.
        /// </summary>
        /// <returns>TRUE if any queue has items.</returns>
        private bool SomeQueuesHaveItems()
        {
            return this.queues.Values.Any(queue => queue.Count > 0);
        }

        /// <summary>
        /// Returns TRUE if all queues has items.
        /// </summary>
        /// <returns>Returns TRUE if all queues has items.</returns>
        private bool AllQueuesHaveItems()
        {
            return this.queues.Values.All(queue => queue.Count > 0);
        }

        /// <summary>
        /// Returns TRUE if we are expecting data from multiple sources (e.g. audio and video)
        /// </summary>
        /// <returns>Returns TRUE for multiformat otherwise FALSE.</returns>
        private bool ExpectingMultipleFormats()
        {
            // Counts live queues, not accepted formats, so removing an empty queue can switch the
            // interleaver to pass-through.
            return this.queues.Count > 1;
        }

        /// <summary>
        /// Returns TRUE if the media type is already known or the frame is the media type.
        /// </summary>
        /// <param name="mediaFrame">The media frame to check.</param>
        /// <returns>TRUE if the frame may be written.</returns>
        private bool FirstFrameIsMediaType(MediaFrame mediaFrame)
        {
            // True for any frame once a media type is known, and for the MediaType frame itself
            // before that.
            return this.mediaTypeFrame != null || mediaFrame.MajorFormat == MajorFormat.MediaType;
        }
    }
}
