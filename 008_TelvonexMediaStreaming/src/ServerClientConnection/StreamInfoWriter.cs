/*
 * A pass-through write filter that forwards every frame to its single downstream Output. Right
 * after each MediaType frame, it injects a stream info frame built from its fixed rate, duration,
 * position and buffer length. Output can be assigned only once and must be set before Start, Stop,
 * Write or GetFilterInfo, which all dereference it. Start and Stop only log and forward to the
 * output.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.ServerClientConnection
{
    public class StreamInfoWriter : IWriteFilter<MediaFrame>
    {
        private IWriteFilter<MediaFrame> output;
        
        /// <summary>
        /// Defaults: zero duration, position and buffer length, with a rate of 1.0.
        /// </summary>
        public StreamInfoWriter()
            : this(TimeSpan.Zero, TimeSpan.Zero, 1.0, TimeSpan.Zero)
        {
        }

        public StreamInfoWriter(TimeSpan duration, TimeSpan position, double rate, TimeSpan bufferLength)
        {
            Duration = duration;
            Position = position;
            Rate = rate;
            BufferLength = bufferLength;
        }
        
        public IWriteFilter<MediaFrame> Output
        {
            get { return output; }
            set
            {
                // A second assignment throws even with the same value, so the chain cannot be
                // rewired once built.
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }
                
                output = value;
            }
        }
        
        public TimeSpan Duration { get; }

        public TimeSpan Position { get; }

        public double Rate { get; }

        public TimeSpan BufferLength { get; }

        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));

            // The stream info frame follows the media type frame, so downstream filters receive
            // the format before the stream parameters.
            if (mediaItem != null && mediaItem.MajorFormat == MajorFormat.MediaType)
            {
                output.Write(mediaItem);
                output.Write(MediaFrame.CreateNewStreamInfoFrame(Rate, Duration, Position, BufferLength));
            }
            else
            {
                output.Write(mediaItem);
            }
        }

        public void Start()
        {
            Log.Debug("Start");
            output.Start();
        }

        public void Stop()
        {
            Log.Debug("Stop");
            output.Stop();
        }
        
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(StreamInfoWriter), GetHashCode(), new Dictionary<string, string>()
            {{nameof(Duration), $"{Duration}"},
                {nameof(Position), $"{Position}"},
                {nameof(Rate), $"{Rate}"},
                {nameof(BufferLength), $"{BufferLength}"},
            }, Output.GetFilterInfo());
        }
    }
}
