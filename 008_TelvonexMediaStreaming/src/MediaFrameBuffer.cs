/*
 * Holds media frames of a single major format in arrival order and answers where the group of
 * frames (GOP) containing a given time begins. Frames enter with Add and leave from the front
 * through RemoveFirstFrame, Clear or RemoveFrames. GetSyncPointTime and RemoveFrames both read the
 * queue from front to back and treat that order as start-time order. RemoveFrames leaves the
 * buffer starting at a sync frame or empty, which is what lets GetSyncPointTime answer for times
 * before the first frame.
 */
namespace Telvonex.MediaStreaming
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core.Contracts;

    using static Telvonex.Core.Contracts.Parameter;

    internal class MediaFrameBuffer
    {
        public MediaFrameBuffer(MajorFormat majorFormat)
        {
            this.majorFormat = majorFormat;
            this.frames = new Queue<MediaFrame>();
        }

        public int FrameCount => this.frames.Count;

        /// <summary>
        /// Returns null rather than throwing when the buffer is empty.
        /// </summary>
        public MediaFrame FirstFrame
        {
            get
            {
                if (this.frames.Count > 0)
                {
                    return this.frames.Peek();
                }

                return null;
            }
        }

        public void Add(MediaFrame frame)
        {
            RequiresNotNull(frame);
            // Rejects a frame whose major format differs from the one fixed at construction, so
            // the queue never mixes formats.
            Parameter.Requires(frame.MajorFormat == this.majorFormat, "Invalid MajorFormat: {0}, expected: {1}", frame.MajorFormat, this.majorFormat);

            this.frames.Enqueue(frame);
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException on an empty buffer, so callers check
        /// FrameCount or FirstFrame first.
        /// </summary>
        public MediaFrame RemoveFirstFrame()
        {
            return this.frames.Dequeue();
        }

        public void Clear()
        {
            this.frames.Clear();
        }

        /// <summary>
        /// Returns the start of the last sync frame at or before timestamp, or DateTime.MinValue if
        /// none can be found. With frames at 0 (sync), 1, 2, 3 (sync) and 4, timestamp 3.5 stops at
        /// frame 4 and returns 3.
        /// </summary>
        public DateTime GetSyncPointTime(DateTime timestamp)
        {
            MediaFrame latestSyncFrame = null;
            // A leading sync frame lets a timestamp earlier than every frame map to the buffer's
            // first frame.
            bool isFirstGopSynchronized = this.frames.Count > 0 && this.frames.Peek().IsSyncPoint;

            foreach (MediaFrame frame in this.frames)
            {
                if (frame.StartTime > timestamp)
                {
                    if (latestSyncFrame != null)
                    {
                        // timestamp is within the bufferredGop, return synchronization point:
                        return latestSyncFrame.StartTime;
                    }

                    if (!isFirstGopSynchronized)
                    {
                        // buffer starts from a non-synchonized position, cannot find start of GOP containing timestamp:
                        return DateTime.MinValue;
                    }

                    // Reached only when no earlier frame passed the time test, so this frame is
                    // the front of the queue, which was just checked to be a sync frame.
                    Asserter.Requires(frame.IsSyncPoint);

                    // The first gop was synchronized:
                    return frame.StartTime;
                }

                if (frame.IsSyncPoint)
                {
                    latestSyncFrame = frame;
                }
            }

            // Every frame starts at or before timestamp. The result is the last sync seen, or
            // MinValue if there was none.
            if (latestSyncFrame == null)
            {
                return DateTime.MinValue;
            }

            return latestSyncFrame.StartTime;
        }

        /// <summary>
        /// With frames at 0 (sync), 1, 2, 3 (sync) and a limit of 2, frames 0 and 1 go first, then
        /// 2 as a non-sync frame, leaving 3 at the front.
        /// </summary>
        public bool RemoveFrames(DateTime timeLimit)
        {
            bool isRemovingFrames = false;

            // Remove frames before the timeLimit
            while (this.frames.Count > 0)
            {
                MediaFrame mediaFrame = this.frames.Peek();

                if (mediaFrame.StartTime >= timeLimit)
                {
                    // No more frames to remove
                    break;
                }

                this.frames.Dequeue();
                isRemovingFrames = true;
            }

            // Trimming happens only after removal, so a buffer that was not touched keeps its
            // non-sync head.
            if (isRemovingFrames)
            {
                // After removing frames, also drop any leading non-synchronized frames so the
                // buffer starts at a synchronization point.
                while (this.frames.Count > 0)
                {
                    MediaFrame mediaFrame = this.frames.Peek();

                    if (mediaFrame.IsSyncPoint)
                    {
                        break;
                    }

                    this.frames.Dequeue();
                }
            }

            // Reports whether any frame was older than timeLimit, not how many frames were
            // dropped.
            return isRemovingFrames;
        }

        private readonly MajorFormat majorFormat;

        private readonly Queue<MediaFrame> frames;
    }
}
