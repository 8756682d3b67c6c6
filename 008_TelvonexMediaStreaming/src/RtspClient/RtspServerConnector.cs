/*
 * Keeps one RTSP channel at a time and adapts it to the connector contract. The synchronous Start
 * and Read block on the asynchronous forms. Each read or write first fetches the current channel
 * under syncRoot, and writes then pass one at a time through a semaphore. The fields channel,
 * isEnding and isStoppedReported are shared between the reading thread and callers of
 * EndStreaming, AbortStreaming and Dispose, and are only touched under syncRoot. A read failure
 * after Close counts as a normal end and returns 0, while one before it raises a network error.
 * Stopped is raised at most once per StartAsync.
 */
using System.Text;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient
{
    /// <summary>
    /// The RTSP connection seen as the source filter of a byte filter thread: Start connects (over
    /// TCP or the HTTP tunnel, as the channel provider does) and reports Started, which makes the
    /// session send DESCRIBE; the thread then reads the connection, RTSP responses and interleaved
    /// RTP/RTCP alike. Requests and interleaved RTCP are written under one lock so they never mix.
    /// Ending the stream asks the session to TEARDOWN first, then closes the connection, so the
    /// next read ends the thread; Stopped is reported once the connection is gone.
    /// </summary>
    internal class RtspServerConnector : IRtspServerConnector, IDisposable
    {
        /// <summary>
        /// First byte of an interleaved frame, which lets binary data be told apart from RTSP text
        /// on the shared connection.
        /// </summary>
        private const byte InterleavedMarker = (byte)'$';

        private readonly ILog log = Log.Create();
        private readonly GetRtspDataChannelAsync getRtspDataChannelAsync;
        private readonly TimeSpan connectTimeout;
        /// <summary>
        /// A semaphore rather than syncRoot because the write is awaited, and a lock statement
        /// cannot span an await.
        /// </summary>
        private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards channel, isEnding and isStoppedReported; it is held only to read or assign them,
        /// never during I/O or event handlers.
        /// </summary>
        private readonly object syncRoot = new object();
        private IRtspDataChannel channel;
        /// <summary>
        /// Set by Close before the channel is disposed, so that a read failing because of that
        /// disposal is treated as the end rather than a lost connection.
        /// </summary>
        private bool isEnding;
        /// <summary>
        /// Keeps Stopped from being raised twice, for example by a failing read and then the 0-byte
        /// read that follows.
        /// </summary>
        private bool isStoppedReported;

        public RtspServerConnector(GetRtspDataChannelAsync getRtspDataChannelAsync, TimeSpan connectTimeout)
        {
            this.getRtspDataChannelAsync = getRtspDataChannelAsync;
            this.connectTimeout = connectTimeout;
        }

        public event EventHandler<ServerConnectorStateChangedEventArgs>? StateChanged;

        public event EventHandler<EventArgs>? EndStreamingRequested;

        public event EventHandler<EventArgs>? AbortStreamingRequested;

        public void Start()
        {
            // A zero or negative timeout means no deadline, because InfiniteTimeSpan never
            // cancels; the using disposes the timer once connecting is over.
            using var timeout = new CancellationTokenSource(connectTimeout > TimeSpan.Zero ? connectTimeout : Timeout.InfiniteTimeSpan);
            try
            {
                // Blocks until connected; GetResult rethrows the original exception rather than an
                // AggregateException.
                StartAsync(timeout.Token).GetAwaiter().GetResult();
            }
            catch (OperationCanceledException e)
            {
                // Only cancellation, that is the timeout, is converted here; other failures from
                // the channel provider pass unchanged.
                throw new ContactMediaException("Timed out connecting to the RTSP server.", new NetworkMediaException(e.Message));
            }
        }

        public async Task StartAsync(CancellationToken ct)
        {
            log.Debug("Connecting");
            // The channel is published only after it connects, so reads made before then see null
            // and return 0.
            var connected = await getRtspDataChannelAsync(ct).ConfigureAwait(false);
            // Resetting both flags together with the new channel lets the connector be started
            // again after a Close and report Stopped again later.
            lock (syncRoot)
            {
                channel = connected;
                isEnding = false;
                isStoppedReported = false;
            }

            log.Debug("Connected: {0}", connected);
            // Raised outside the lock so handlers run without syncRoot held.
            StateChanged?.Invoke(this, new ServerConnectorStateChangedEventArgs(ServerConnectorState.Started));
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return ReadAsync(buffer, offset, count, CancellationToken.None).GetAwaiter().GetResult();
        }

        public byte[] Read()
        {
            // A read of 1500 bytes shrinks the 8192-byte buffer to 1500; at the end of the stream
            // an empty array is returned.
            var buffer = new byte[8192];
            var read = Read(buffer, 0, buffer.Length);
            Array.Resize(ref buffer, read);
            return buffer;
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            var current = GetChannel();
            int read;
            try
            {
                // Having no channel counts as the end of the stream, so 0 is returned and Stopped
                // is reported.
                read = current == null ? 0 : await current.ReadAsync(buffer, offset, count, ct).ConfigureAwait(false);
            }
            catch (Exception e) when (e is DataStreamingException or IOException or ObjectDisposedException)
            {
                // After Close the disposed channel makes the pending read fail; isEnding marks
                // that failure as expected, so it becomes a plain end.
                if (!IsEnding())
                {
                    ReportStopped();
                    // Stopped is reported before throwing so listeners hear of the loss even
                    // though the read ends in an exception.
                    throw new NetworkMediaException("Lost the connection to the RTSP server.", new IOException(e.Message, e));
                }

                read = 0;
            }

            // A 0 result reaches the caller as the end of the stream; the shown code reports
            // Stopped on this path before returning it.
            if (read == 0)
            {
                log.Debug("Connection ended");
                ReportStopped();
            }

            return read;
        }

        public async Task SendRtspRequestAsync(RtspRequest rtspRequest, CancellationToken ct)
        {
            await WriteAsync(Encoding.UTF8.GetBytes(rtspRequest.ToText()), false, ct).ConfigureAwait(false);
        }

        public async Task SendBinaryDataAsync(byte channelId, byte[] data, CancellationToken ct)
        {
            // Four-byte header, then the payload: the marker, the channel id and the length in two
            // bytes with the high byte first; a 300-byte payload gives 0x01 then 0x2C.
            var frame = new byte[4 + data.Length];
            frame[0] = InterleavedMarker;
            frame[1] = channelId;
            frame[2] = (byte)(data.Length >> 8);
            frame[3] = (byte)data.Length;
            Array.Copy(data, 0, frame, 4, data.Length);
            await WriteAsync(frame, true, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Orderly end: the session may send TEARDOWN (and wait for its answer) before the
        /// connection is closed.
        /// </summary>
        public void EndStreaming()
        {
            log.Debug("End streaming");
            try
            {
                // The channel is still open while handlers run, so a handler can send TEARDOWN and
                // wait for it; the finally closes the channel even if a handler throws.
                EndStreamingRequested?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                Close();
            }
        }

        public void AbortStreaming()
        {
            log.Debug("Abort streaming");
            try
            {
                AbortStreamingRequested?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                Close();
            }
        }

        public FilterInfo GetFilterInfo() => new FilterInfo(nameof(RtspServerConnector), GetHashCode());

        /// <summary>
        /// Closes the connection without asking the session to end it first.
        /// </summary>
        public void Dispose()
        {
            Close();
            writeLock.Dispose();
        }

        private async Task WriteAsync(byte[] data, bool isRtcp, CancellationToken ct)
        {
            // Fails at once when no channel is set, before waiting on the write lock.
            var current = GetChannel() ?? throw new NetworkMediaException("Not connected to the RTSP server.");
            await writeLock.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                await current.WriteAsync(data, isRtcp, ct).ConfigureAwait(false);
            }
            catch (DataStreamingException e)
            {
                throw new NetworkMediaException("Could not write to the RTSP server.", new IOException(e.Message, e));
            }
            finally
            {
                // Released in finally so that a failed or cancelled write does not block every
                // later write.
                writeLock.Release();
            }
        }

        private void Close()
        {
            IRtspDataChannel toClose;
            lock (syncRoot)
            {
                // The channel field is not cleared, so a later read still uses the disposed
                // channel, and because isEnding is set its failure counts as the end.
                isEnding = true;
                toClose = channel;
            }

            // Disposed outside the lock so that a slow dispose does not hold up readers or writers
            // asking for the channel.
            toClose?.Dispose();
        }

        private IRtspDataChannel GetChannel()
        {
            lock (syncRoot)
            {
                return channel;
            }
        }

        private bool IsEnding()
        {
            lock (syncRoot)
            {
                return isEnding;
            }
        }

        private void ReportStopped()
        {
            lock (syncRoot)
            {
                // Test and set under the lock; the event is then raised outside it.
                if (isStoppedReported)
                {
                    return;
                }

                isStoppedReported = true;
            }

            StateChanged?.Invoke(this, new ServerConnectorStateChangedEventArgs(ServerConnectorState.Stopped));
        }
    }
}
