using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Telvonex.Aiv.RecordingEngineAmp.Storage;
using Telvonex.MediaStreaming;

namespace Telvonex.Aiv.RecordingEngineAmp.Streaming
{
    /// <summary>
    /// Pulls one streamer's stream and hands its frames to the storage it records into, counting
    /// what was received and what was lost on the way.
    /// </summary>
    internal class StreamRecorder
    {
        private readonly StorageWriter storage;
        private readonly Mp4StreamFile file;
        private long receivedFrames;
        private long receivedBytes;
        private long droppedFrames;
        private int waitingFrames;
        private DateTime firstFrameTime;
        private DateTime lastFrameTime;

        public StreamRecorder(Streamer streamer, StorageWriter storage, string fileName)
        {
            Streamer = streamer;
            this.storage = storage;
            file = storage?.Error == null ? storage?.CreateFile(fileName) : null;
            Fps = double.TryParse(HttpUtility.ParseQueryString(streamer.Url.Query)["fps"], NumberStyles.Float, CultureInfo.InvariantCulture, out var fps) ? fps : 0;
        }

        public Streamer Streamer { get; }

        /// <summary>
        /// The frame rate the stream was asked for; 0 when the camera chooses.
        /// </summary>
        public double Fps { get; }

        public long ReceivedFrames => Interlocked.Read(ref receivedFrames);

        public long ReceivedBytes => Interlocked.Read(ref receivedBytes);

        public long DroppedFrames => Interlocked.Read(ref droppedFrames);

        /// <summary>
        /// Frames of this stream waiting in the storage's queue.
        /// </summary>
        public int WaitingFrames => Volatile.Read(ref waitingFrames);

        /// <summary>
        /// Why the stream ended before the engine stopped it, or null.
        /// </summary>
        public string Failure { get; private set; }

        /// <summary>
        /// Runs until ct stops it or the stream ends.
        /// </summary>
        public async Task RunAsync(TimeSpan connectTimeout, CancellationToken ct)
        {
            try
            {
                await TunnelStreamSource.PullAsync(Streamer, connectTimeout, OnFrame, ct);
                if (!ct.IsCancellationRequested)
                {
                    Failure = "the stream ended";
                }
            }
            catch (Exception e) when (e.IsNotFatal() && ct.IsCancellationRequested)
            {
                // Whatever the connection says while it is being stopped is no failure of the stream.
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Failure = e.Message;
            }
        }

        /// <summary>
        /// Frames expected from the first to the last video frame received at the asked frame
        /// rate, and how many of them never reached the storage.
        /// </summary>
        public (long Expected, long Missing) CountMissing()
        {
            var received = ReceivedFrames;
            if (received == 0)
            {
                return (0, 0);
            }

            var expected = Fps > 0 ? (long)Math.Round((lastFrameTime - firstFrameTime).TotalSeconds * Fps) + 1 : received;
            var missing = Math.Max(0, expected - received) + DroppedFrames;
            return (Math.Max(expected, received), Math.Min(missing, Math.Max(expected, received)));
        }

        private void OnFrame(MediaFrame frame)
        {
            if (frame.MajorFormat == MajorFormat.Video)
            {
                // One thread writes a stream's frames; the times are set before the count that the
                // sampling reads them by.
                if (ReceivedFrames == 0)
                {
                    firstFrameTime = frame.StartTime;
                }

                lastFrameTime = frame.StartTime;
                Interlocked.Add(ref receivedBytes, frame.Length);
                Interlocked.Increment(ref receivedFrames);
            }
            else if (frame.MajorFormat != MajorFormat.MediaType)
            {
                return;
            }

            Interlocked.Increment(ref waitingFrames);
            if (file == null || !storage.TryEnqueue(file, frame, () => Interlocked.Decrement(ref waitingFrames)))
            {
                Interlocked.Decrement(ref waitingFrames);
                if (frame.MajorFormat == MajorFormat.Video)
                {
                    Interlocked.Increment(ref droppedFrames);
                }
            }
        }
    }
}
