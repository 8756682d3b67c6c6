/*
 * Wraps a data channel so it can only be written to. Every read overload throws
 * NotSupportedException. Each write first checks that the wrapper is not disposed, then that no
 * streaming error has been recorded, and only then forwards to the inner channel. SetException
 * records an error so that every later write rethrows it instead of writing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.HttpConnections.Private
{
    internal class HttpContinuousWriteChannel : IExtendedDataChannel
    {
        private readonly IExtendedDataChannel outputChannel;
        /// <summary>
        /// Null until SetException is called; a later call replaces an earlier value, and nothing
        /// here clears it.
        /// </summary>
        private readonly Synchronized<DataStreamingException> dataStreamingException = new Synchronized<DataStreamingException>();
        /// <summary>
        /// Set by Dispose and checked before each write is forwarded.
        /// </summary>
        private bool isDisposed;

        public HttpContinuousWriteChannel(IExtendedDataChannel outputChannel)
        {
            this.outputChannel = outputChannel;
        }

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
            ThrowIfDisposed();
            // The disposed check comes first, so a disposed wrapper throws ObjectDisposedException
            // even when an error is also recorded.
            ThrowIfStreamingExceptionEncountered();
            return outputChannel.WriteAsync(data, ct);
        }

        public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            ThrowIfDisposed();
            ThrowIfStreamingExceptionEncountered();
            outputChannel.Write(buffer, offset, count, ct);
        }

        public void SetException(DataStreamingException e)
        {
            dataStreamingException.Value = e;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The inner channel is disposed only when disposing is true and only on the first call;
        /// repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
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
            var exception = dataStreamingException.Value;

            if (exception != null)
            {
                // The same stored instance is thrown on every write after SetException.
                throw exception;
            }
        }
    }
}
