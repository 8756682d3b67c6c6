/*
 * Keeps an ordered list of media frames addressed by absolute positions, which keep growing as old
 * frames are dropped, so readers can hold stable positions. positionOfFirstMediaFrame maps a
 * position to a list index, and NextAddPosition is one past the newest frame.
 * GetNumberOfFramesToRemove takes every reader's next position and backs up from the slowest one
 * to the start of its group of pictures. RemoveFrames then drops the returned count. Groups start
 * at video sync points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace Telvonex.MediaStreaming.Private
{
    /// <summary>
    /// Data structure that allows reading and removal of old frames.
    /// When reading positions are old, obsolete content is removed.
    /// Number of frames is kept track of internally.
    /// </summary>
    internal class FrameBuffer : IFrameBuffer
    {
        private readonly ILog log = Log.Create();

        private readonly List<MediaFrame> mediaFrames;
        /// <summary>
        /// Absolute position of the list's first frame. Only RemoveFrames advances it, by the
        /// number of frames dropped.
        /// </summary>
        private uint positionOfFirstMediaFrame;
        /// <summary>
        /// Set once any video frame is added and never cleared, even after those frames are
        /// removed. It enables the backward scans for video sync points.
        /// </summary>
        private bool hasVideo;

        public FrameBuffer()
        {
            this.log.Debug("Constructing");
            this.mediaFrames = new List<MediaFrame>();
        }

        public uint FrameCount => (uint)this.mediaFrames.Count;

        /// <summary>
        /// With the first frame at position 10 and 5 frames held, the next frame gets position 15.
        /// </summary>
        private uint NextAddPosition => this.positionOfFirstMediaFrame + (uint)this.mediaFrames.Count;
                
        /// <summary>
        /// Gets the position that the next frame provided will get when added to the list of frames.
        /// </summary>
        public uint GetNextAddPosition()
        {
            return this.NextAddPosition;
        }
        
        public void AddFrame(MediaFrame frame)
        {
            MajorFormat majorFormat = frame.MajorFormat;
            Asserter.Requires(IsExpectedFormat(majorFormat), "Unexpected format: {0}", majorFormat);

            switch (majorFormat)
            {
                case MajorFormat.Video:
                case MajorFormat.EndOfStream:
                    break;

                // Audio and application data frames are accepted only as sync points, so a reader
                // can start at any of them. Video and end-of-stream frames may be of any kind.
                default:
                    if (!frame.IsSyncPoint)
                        throw new MediaException("Frame buffer only support non sync point frames for video format. Found non sync point for frame with {0} format", majorFormat);

                    break;
            }

            if (majorFormat == MajorFormat.Video)
                this.hasVideo = true;

            this.mediaFrames.Add(frame);
        }

        public uint GetNumberOfFramesFromPosition(uint position)
        {
            uint nextAddPosition = this.NextAddPosition;
            AssertPositionNotTooLarge(position, nextAddPosition);
            return nextAddPosition - position;
        }

        public ulong GetBufferSize(uint position)
        {
            uint nextAddPosition = this.NextAddPosition;
            AssertPositionNotTooLarge(position, nextAddPosition);
            int startIndex = this.GetIndex(position);
            // The range runs from position to the newest frame. When position equals
            // NextAddPosition the range is empty and the size is 0.
            int count = (int) (nextAddPosition - position);
            List<MediaFrame> range = this.mediaFrames.GetRange(startIndex, count);
            ulong size = 0;
            range.ForEach(frame => size += frame.Data.Length);
            return size;
        }

        /// <summary>
        /// Get the position of the last frame with <see cref="MajorFormat.Video"/>
        /// </summary>
        public uint? GetPositionOfLastVideoFrame()
        {
            if (!this.hasVideo)
                return null;

            // Once the video flag is set, the scan walks back from the newest frame until it hits
            // a video frame or passes the oldest frame.
            for (uint position = this.NextAddPosition; position-- > this.positionOfFirstMediaFrame; )
            {
                if (this.mediaFrames[this.GetIndex(position)].MajorFormat == MajorFormat.Video)
                    return position;
            }

            return null;
        }
        
        public uint GetNextPosition(uint previousPosition)
        {
            return previousPosition + 1;
        }
        
        public uint GetStartPositionOfLastGop()
        {
            // The scan starts at NextAddPosition, which holds no frame, so it moves down to the
            // newest video sync point. If there is no such frame it returns NextAddPosition
            // itself.
            uint positionOfLastGop = this.GetStartPositionOfGop(this.NextAddPosition);
            Asserter.Requires(positionOfLastGop >= this.positionOfFirstMediaFrame, Txt.I($"{positionOfLastGop}, {this.positionOfFirstMediaFrame}"));
            return positionOfLastGop;
        }

        public MediaFrame TryGetFrame(uint position)
        {
            // Positions below the first held frame, or at or beyond NextAddPosition, give null
            // instead of throwing.
            if (!this.IsPositionValid(position))
                return null;

            return this.mediaFrames[this.GetIndex(position)];
        }

        public uint GetNumberOfFramesToRemove(IEnumerable<uint> nextReadPositions)
        {
            // Example: frames at positions 10 to 19, readers at 15 and 18, and a video sync point
            // at 13. The minimum, 15, backs up to 13, so 3 frames (10 to 12) can be removed
            // without cutting into any reader's group. An empty sequence makes Min throw.
            return this.GetNumberOfFramesToPosition(this.GetStartPositionOfFirstGop(nextReadPositions));
        }

        public void RemoveFrames(uint numberOfFramesToRemove)
        {
            Parameter.Requires(numberOfFramesToRemove <= this.mediaFrames.Count, Txt.I($"{numberOfFramesToRemove}, {this.mediaFrames.Count}"));            
            // Drops the oldest frames and shifts the first position by the same count, so the
            // positions of the remaining frames do not change.
            this.mediaFrames.RemoveRange(0 , (int)numberOfFramesToRemove);
            this.positionOfFirstMediaFrame += numberOfFramesToRemove;
        }

        private uint GetNumberOfFramesToPosition(uint position)
        {
            Parameter.Requires(this.positionOfFirstMediaFrame <= position, Txt.I($"positionOfFirstMediaFrame: {this.positionOfFirstMediaFrame}, position: {position}"));
            return position - this.positionOfFirstMediaFrame;
        }

        private static bool IsExpectedFormat(MajorFormat format)
        {
            switch (format)
            {
                case MajorFormat.Video:
                case MajorFormat.Audio:
                case MajorFormat.ApplicationData:
                case MajorFormat.EndOfStream:
                    return true;

                default:
                    return false;
            }
        }

        private uint GetStartPositionOfFirstGop(IEnumerable<uint> positions)
        {
            uint minPosition = positions.ToList().Min();
            return this.GetStartPositionOfGop(minPosition);
        }        

        private uint GetStartPositionOfGop(uint givenPosition)
        {
            Asserter.Requires(givenPosition >= this.positionOfFirstMediaFrame, Txt.I($"{givenPosition}, {this.positionOfFirstMediaFrame}"));

            if (givenPosition == 0)
                return 0;

            // Without video there are no groups to align to, so the given position is used as it
            // is.
            if (this.hasVideo)
            {
                // When the first position is 0, the loop stops at 0 rather than decrementing below it.
                for (uint candidatePosition = givenPosition; candidatePosition >= this.positionOfFirstMediaFrame; candidatePosition--)
                {
                    // TryGetFrame returns null for the starting position when it equals
                    // NextAddPosition, and the scan continues downward.
                    MediaFrame frame = this.TryGetFrame(candidatePosition);
                    if (frame != null && frame.MajorFormat == MajorFormat.Video && frame.IsSyncPoint)
                        return candidatePosition;

                    if (candidatePosition == 0)
                        break;
                }
            }

            return givenPosition;
        }
        
        private int GetIndex(uint position)
        {
            Asserter.Requires(position >= this.positionOfFirstMediaFrame, 
                Txt.I($"position: {position}, positionOfFirstMediaFrame: {this.positionOfFirstMediaFrame}"));
            return (int)(position - this.positionOfFirstMediaFrame);
        }

        private bool IsPositionValid(uint position)
        {
            // The upper bound is computed as long, because uint plus int Count promotes, so the
            // addition cannot wrap.
            return position >= this.positionOfFirstMediaFrame && position < this.positionOfFirstMediaFrame + this.mediaFrames.Count;
        }

        private static void AssertPositionNotTooLarge(uint position, uint nextAddPosition)
        {
            // A position equal to NextAddPosition is allowed and means no frames remain to read.
            Parameter.Requires(position <= nextAddPosition, Txt.I($"position: {position}, nextAddPosition: {nextAddPosition}"));
        }
    }
}
