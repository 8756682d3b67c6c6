/*
 * Wraps an open data channel as a write-only stream whose writes can be failed from another task.
 * The transmit service returns it to callers after the request is sent. Its background response
 * reader calls SetException when the server sends an unexpected status, and from then on each
 * write throws that stored exception instead of sending. Reads are not supported, and disposing
 * disposes the wrapped channel.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private
{
    #region --- Using ---

    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;

    #endregion

    internal class HttpContinuousWriteChannel : IExtendedDataChannel
    {
        #region --- Fields ---

        private readonly IExtendedDataChannel outputChannel;
        private bool isDisposed;
        /// <summary>
        /// Written by the background reader and read by writers, hence the synchronized holder;
        /// null means no error has been reported.
        /// </summary>
        private readonly Synchronized<NetworkMediaException> dataStreamingException = new Synchronized<NetworkMediaException>();

        #endregion

        #region --- Constructors and Destructors ---

        public HttpContinuousWriteChannel(IExtendedDataChannel outputChannel)
        {
            this.outputChannel = outputChannel;
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Every read method throws NotSupportedException. Responses on this connection are
        /// consumed by the transmit service's reader, not by users of this channel.
        /// </summary>
        public Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
        {
            throw new NotSupportedException();
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            throw new NotSupportedException();
        }

        public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            throw new NotSupportedException();
        }

        public Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
        {
            // Disposal is checked before the stored error, so after Dispose an
            // ObjectDisposedException is thrown even if an error was reported.
            ThrowIfDisposed();
            ThrowIfStreamingExceptionEncountered();

            return outputChannel.WriteAsync(data, ct);
        }

        public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            ThrowIfDisposed();
            ThrowIfStreamingExceptionEncountered();

            outputChannel.Write(buffer, offset, count, ct);
        }

        /// <summary>
        /// A later call replaces any exception stored earlier.
        /// </summary>
        public void SetException(NetworkMediaException e)
        {
            dataStreamingException.Value = e;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // isDisposed turns repeated Dispose calls into no-ops, so the wrapped channel is
            // disposed at most once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }

                isDisposed = true;
            }
        }

        private void DisposeManagedResources()
        {
            outputChannel.Dispose();
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void ThrowIfStreamingExceptionEncountered()
        {
            NetworkMediaException networkMediaException = dataStreamingException.Value;
            if (networkMediaException != null)
            {
                throw networkMediaException;
            }
        }

        #endregion
    }
}
