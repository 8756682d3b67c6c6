/*
 * Writes one stream's frames into an MP4 file. An MP4 writer turns the frames into container bytes
 * and hands them back through this object's own IWriteFilter side, which writes them to the
 * FileStream and seeks it through the position callback. Write starts the writer on the first
 * frame, and Close stops it only if it was started before releasing the file.
 */
using System.IO;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Containers.Mp4;

namespace Telvonex.Aiv.RecordingEngineAmp.Storage
{
    /// <summary>
    /// One recorded stream: MediaStreaming's MP4 writer into a file.
    /// </summary>
    internal sealed class Mp4StreamFile : IWriteFilter<DataSpan>
    {
        private readonly FileStream stream;
        private readonly Mp4FileWriter writer;
        private bool started;

        public Mp4StreamFile(string path)
        {
            Path = path;
            stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
            // The writer seeks the file through this callback and writes its bytes to this object
            // as Output, so the container and the file stay in step.
            writer = new Mp4FileWriter(position => stream.Position = (long)position) { Output = this };
        }

        public string Path { get; }

        public void Write(MediaFrame frame)
        {
            // Starting on the first frame means a file that never received one is closed without a
            // writer stop.
            if (!started)
            {
                writer.Start();
                started = true;
            }

            writer.Write(frame);
        }

        public void Close()
        {
            if (started)
            {
                writer.Stop();
            }

            // The file is released whether or not any frame was written.
            stream.Dispose();
        }

        void IBaseFilter.Start()
        {
        }

        void IWriteFilter<DataSpan>.Write(DataSpan data)
        {
            // Called by the MP4 writer with container bytes, not with frames.
            stream.Write(data.ToByteArray());
        }

        void IWriteFilter.Stop()
        {
            stream.Flush();
        }
    }
}
