/*
 * Wraps a data channel as a source filter whose reads can be cancelled. Every read uses one shared
 * cancellation token. EndStreaming or AbortStreaming cancels it, after which a pending or later
 * read returns 0 instead of throwing. Channel errors are rethrown as MediaException, and disposing
 * releases both the token source and the channel, which this reader owns.
 */
using System;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.ServerClientConnection
{
    /// <summary>
    /// This filter wraps a <see cref="IExtendedDataChannel"/>. The data is read
    /// from the data channel and output. Used to read from a client connection.
    /// </summary>
    public class DataChannelReader : IByteReadFilter, ISourceFilter, IDisposable
    {
        private readonly ILog log = Log.Create();
        private readonly IExtendedDataChannel channel;
        /// <summary>
        /// Every read shares this source, and once it is cancelled it stays cancelled, so the
        /// reader cannot resume.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private bool isDisposed;

        public DataChannelReader(IExtendedDataChannel channel)
        {
            this.log.Debug("Constructing");
            this.channel = channel;
        }

        #region IBaseFilter

        public void Start()
        {
            this.ThrowIfDisposed();

            this.log.Debug("Start");
        }

        #endregion

        #region IByteReadFilter

        public int Read(byte[] buffer, int offset, int count)
        {
            this.ThrowIfDisposed();

            try
            {
                int read = this.channel.Read(buffer, offset, count, this.cts.Token);
                
                this.log.Trace("Read {0} bytes", read);

                return read;
            }
            catch (DataStreamingException ex)
            {
                throw new MediaException("Failed to read from channel.", ex);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as zero bytes read, which callers can treat as the end
                // of the stream.
                this.log.Info("Read canceled");

                return 0;
            }
        }

        public byte[] Read()
        {
            this.ThrowIfDisposed();

            // Each call reads at most 8192 bytes. The array is then shrunk to the count actually
            // read, so a cancelled read yields an empty array.
            var buffer = new byte[8192];
            int read = this.Read(buffer, 0, buffer.Length);
            Array.Resize(ref buffer, read);

            return buffer;
        }

        #endregion

        #region ISourceFilter

        public void EndStreaming()
        {
            this.log.Debug("End streaming");
            this.ThrowIfDisposed();

            // This cancels the same token as AbortStreaming, so in this class both stop reading in
            // the same way.
            this.cts.Cancel();
        }

        #endregion

        #region SourceFilter

        /// <summary>
        /// Aborts streaming immediately
        /// </summary>
        public void AbortStreaming()
        {
            this.log.Debug("Abort streaming");
            this.ThrowIfDisposed();

            this.cts.Cancel();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless; once it is set, every public member
            // except Dispose throws ObjectDisposedException.
            if (!this.isDisposed)
            {
                if (disposing)
                    this.DisposeManagedResources();

                this.isDisposed = true;
            }
        }

        private void DisposeManagedResources()
        {
            this.cts.Dispose();

            this.channel.Dispose();
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
                throw new ObjectDisposedException(this.GetType().FullName);
        }

        #endregion
    }
}
