using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming;

// This class tracks the frames written a to sink that needs to be in DTS order.
internal class DecodeOrderBuffer
{
    /// <summary>
    /// Start times of buffered video frames. They are sorted when taken, so the smallest one
    /// becomes the decode time of the next video frame released.
    /// </summary>
    private readonly List<DateTime>            compositionTimeBuffer = new List<DateTime>();
    private readonly ITelvonexMediaTypeService     telvonexMediaTypeService;
    private readonly Queue<MediaFrame>         bufferedFrames   = new Queue<MediaFrame>();
    private readonly Queue<(DateTime, MediaFrame)> processedFrames  = new Queue<(DateTime, MediaFrame)>();
    /// <summary>
    /// Number of video frames to hold back. It comes from the latest media type frame and is 0
    /// until one arrives, so until then frames pass through unchanged.
    /// </summary>
    private ulong                              numReorderFrames;

    //These times will be in CT order, but is not necessarily the CT time present in the video frames.
    //It is (as intended) used to pair the sorted frame DTS values to the frames.

    public DecodeOrderBuffer(ITelvonexMediaTypeService telvonexMediaTypeService)
    {
        this.telvonexMediaTypeService = telvonexMediaTypeService;
    }

    //Processes MediaFrame and MediaType,
    public void Add(MediaFrame frame)
    {
        // End of stream first releases every held frame, so none are lost and the end frame stays
        // last.
        if (frame.MajorFormat == MajorFormat.EndOfStream)
        {
            Flush();
            processedFrames.Enqueue((frame.StartTime, frame));
        }
        else if (frame.MajorFormat == MajorFormat.MediaType)
        {
            // A media type frame resets the reorder depth for the frames after it. Frames already
            // held are released first, ahead of the media type frame.
            Flush();
            numReorderFrames = telvonexMediaTypeService.GetFrameReorderBufferCount(frame);
            processedFrames.Enqueue((frame.StartTime, frame));
        }
        else if (numReorderFrames > 0)
        {
            ProcessFrame(frame);
        }
        else
        {
            processedFrames.Enqueue((frame.StartTime, frame));
        }
    }

    public bool TryPop(out DateTime decodeTime, out MediaFrame frame)
    {
        // An empty queue gives false, DateTime.MinValue and a null frame.
        if (processedFrames.IsEmpty())
        {
            decodeTime = DateTime.MinValue;
            frame = null;
            return false;
        }

        (DateTime CodecTime, MediaFrame MediaFrame) p = processedFrames.Dequeue();
        DateTime poppedTime = p.CodecTime;
        MediaFrame poppedFrame = p.MediaFrame;
        decodeTime = poppedTime;
        frame = poppedFrame;
        return true;
    }

    public void Flush()
    {
        while (!bufferedFrames.IsEmpty())
        {
            var frame = bufferedFrames.Dequeue();
            var time = frame.StartTime;

            // Only video frames take a sorted time. Other frames keep their own start time.
            if (frame.MajorFormat == MajorFormat.Video)
            {
                var t = TryGetDecodeTime();
                if (t.HasValue)
                {
                    time = t.GetValueOrDefault();
                }
            }

            processedFrames.Enqueue((time, frame));
        }
    }

    private void ProcessFrame(MediaFrame frame)
    {
        if (frame.MajorFormat == MajorFormat.Video)
        {
            AddCompositionTime(frame);
        }

        bufferedFrames.Enqueue(frame);

        // Frames are held until the video count exceeds the reorder depth. Audio and data frames
        // do not count toward it.
        if ((ulong)bufferedFrames.Count(f => f.MajorFormat == MajorFormat.Video) <= numReorderFrames)
        {
            return;
        }

        var decodeTimeFound = false;
        // Releases frames in arrival order up to and including the first video frame that gets a
        // sorted time. Non-video frames released this way keep their start time.
        while (!decodeTimeFound)
        {
            var bufferedFrame = bufferedFrames.Dequeue();
            var decodeTime = bufferedFrame.StartTime;
            if (bufferedFrame.MajorFormat == MajorFormat.Video)
            {
                DateTime v;
                var maybeT = TryGetDecodeTime();
                if (maybeT.HasValue)
                {
                    v = maybeT.GetValueOrDefault();
                    decodeTime = v;
                    decodeTimeFound = true;
                }
            }

            processedFrames.Enqueue((decodeTime, bufferedFrame));
        }
    }

    private void AddCompositionTime(MediaFrame frame) { compositionTimeBuffer.Add(frame.StartTime); }

    private DateTime? TryGetDecodeTime()
    {
        if (compositionTimeBuffer.IsEmpty())
        {
            return new DateTime?();
        }

        // The list is sorted on every take, so the earliest time is always used first, whatever
        // order the frames arrived in.
        compositionTimeBuffer.Sort();
        var t = compositionTimeBuffer.First();
        compositionTimeBuffer.RemoveAt(0);
        return new DateTime?(t);
    }
}
