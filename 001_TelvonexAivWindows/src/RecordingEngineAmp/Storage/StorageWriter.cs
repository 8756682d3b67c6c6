/*
 * Writes the frames queued for one storer on a single background task. Open checks that the folder
 * is writable and only then starts that task. Recorders create their files through CreateFile and
 * queue frames with TryEnqueue, which refuses frames when the queue is full or the storage has an
 * error. StopAsync completes the queue, waits for the writer task to drain it and then closes
 * every file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace Telvonex.Aiv.RecordingEngineAmp.Storage
{
    /// <summary>
    /// Writes the frames of the streams recorded into one storer: a bounded queue of frames, and
    /// one MP4 file a stream in the session's folder of the storer, written in queue order.
    /// </summary>
    internal class StorageWriter
    {
        /// <summary>
        /// Each entry carries its target file and a callback that runs once the frame has been
        /// handled.
        /// </summary>
        private readonly Channel<(Mp4StreamFile File, MediaFrame Frame, Action Written)> queue;
        private readonly List<Mp4StreamFile> files = new List<Mp4StreamFile>();
        private Task writerTask = Task.CompletedTask;
        private int queueLength;
        private long bytesWritten;

        public StorageWriter(Storer storer, string sessionFolderName, int capacity)
        {
            Storer = storer;
            // A null storer directory makes the session folder name a relative path.
            Folder = Path.Combine(storer.Directory ?? string.Empty, sessionFolderName);
            Capacity = capacity;
            // The queue is bounded to the given capacity; when it is full, TryWrite returns false
            // rather than waiting.
            queue = Channel.CreateBounded<(Mp4StreamFile, MediaFrame, Action)>(capacity);
        }

        public Storer Storer { get; }

        public string Folder { get; }

        public int Capacity { get; }

        /// <summary>
        /// Why the storage can't be written, or null.
        /// </summary>
        public string Error { get; private set; }

        public int QueueLength => Volatile.Read(ref queueLength);

        public long BytesWritten => Interlocked.Read(ref bytesWritten);

        public bool Open()
        {
            try
            {
                Directory.CreateDirectory(Folder);
                var probe = Path.Combine(Folder, ".probe");
                // Creating and deleting an empty probe file proves the folder is writable. Any
                // failure leaves Error set and no writer task running.
                File.WriteAllBytes(probe, Array.Empty<byte>());
                File.Delete(probe);
                writerTask = Task.Run(WriteQueuedAsync);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Error = e.Message;
                return false;
            }
        }

        public Mp4StreamFile CreateFile(string name)
        {
            var file = new Mp4StreamFile(Path.Combine(Folder, name + ".mp4"));
            // Locked because CreateFile and StopAsync both touch the list.
            lock (files)
            {
                files.Add(file);
            }

            return file;
        }

        /// <summary>
        /// False when the queue is full (or closed): the frame is lost.
        /// </summary>
        public bool TryEnqueue(Mp4StreamFile file, MediaFrame frame, Action written)
        {
            // A storage with an error refuses frames, as does a queue that is full or completed.
            if (Error != null || !queue.Writer.TryWrite((file, frame, written)))
            {
                return false;
            }

            Interlocked.Increment(ref queueLength);
            return true;
        }

        /// <summary>
        /// Writes what is queued, then closes the files.
        /// </summary>
        public async Task StopAsync()
        {
            // Completing the queue ends ReadAllAsync once the items already queued are written, so
            // nothing queued before the stop is lost.
            queue.Writer.TryComplete();
            await writerTask;
            lock (files)
            {
                files.ForEach(f => f.Close());
            }
        }

        private async Task WriteQueuedAsync()
        {
            // Only this loop reads the queue, so frames reach their files in the order they were
            // queued.
            await foreach (var item in queue.Reader.ReadAllAsync())
            {
                try
                {
                    item.File.Write(item.Frame);
                    Interlocked.Add(ref bytesWritten, item.Frame.Length);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // A failed frame is logged and skipped, and the loop moves on.
                    Log.Warn($"Could not write a frame to {Folder}: {e.Message}");
                }

                Interlocked.Decrement(ref queueLength);
                // Runs even after a failed write, so the recorder's count of waiting frames always
                // goes back down.
                item.Written();
            }
        }
    }
}
