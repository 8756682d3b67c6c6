using System;

namespace Telvonex.Aiv.RecordingEngineAmp.Streaming
{
    /// <summary>
    /// One camera stream the engine pulls and records into the storer TargetStorerId names.
    /// </summary>
    public class Streamer
    {
        public Streamer(string id, Uri url, string username, string password, string targetStorerId, int preBuffer)
        {
            Id = id;
            Url = url;
            Username = username;
            Password = password;
            TargetStorerId = targetStorerId;
            PreBuffer = preBuffer;
        }

        /// <summary>
        /// "serial:camera", the stream id of the report.
        /// </summary>
        public string Id { get; }

        public Uri Url { get; }

        public string Username { get; }

        public string Password { get; }

        public string TargetStorerId { get; }

        /// <summary>
        /// Seconds of video held before writing starts.
        /// </summary>
        public int PreBuffer { get; }
    }
}
