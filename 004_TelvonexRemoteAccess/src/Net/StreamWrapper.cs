/*
 * Wraps a network stream so that read and write failures surface as RemoteAccessStreamException or
 * RemoteAccessEndOfStreamException. The plain stream can also be swapped once for a client- or
 * server-side SSL stream built by the SSL connection service. The innerStream field is the shared
 * state: the SSL methods replace it, Dispose sets it to null, and every read, write and close goes
 * through whatever it holds at that moment. Each read and write passes CleanupAsync and the token
 * to WithCancellationAsync, and ReadBytesAsync loops over ReadAsync until an exact byte count is
 * filled.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Connection;
using JetBrains.Annotations;

namespace Telvonex.RemoteAccess.Net
{
    internal class StreamWrapper : IStreamWrapper
    {
        private readonly ISslConnectionService sslConnectionService;
        /// <summary>
        /// Set only after an SSL stream has replaced innerStream, and makes later enable calls
        /// return at once.
        /// </summary>
        private bool isSslStream;
        private bool isDisposed;

        private Stream innerStream;

        public StreamWrapper([NotNull] ISslConnectionService sslConnectionService, [NotNull] Stream stream)
        {
            this.sslConnectionService = sslConnectionService;
            innerStream = stream;
            isSslStream = false;
            isDisposed = false;
        }

        public async Task<byte[]> ReadBytesAsync(int messageLength, CancellationToken ct)
        {
            var dataBuffer = new byte[messageLength];
            var bytesToRead = messageLength;

            // A messageLength of zero skips the loop, so the stream is not asked for zero bytes
            // and the empty buffer is returned as it is.
            while (bytesToRead > 0)
            {
                // Each call fills the buffer from where the last one stopped: with messageLength
                // 10 and a first read of 4 bytes, bytesToRead drops to 6 and the next call reads
                // up to 6 bytes at offset 4.
                var size = await ReadAsync(dataBuffer, messageLength - bytesToRead, bytesToRead, ct);

                // A zero-byte read means the stream ended before the message was complete.
                if (size == 0)
                {
                    ThrowRemoteAccessStreamException(messageLength, bytesToRead);
                }

                bytesToRead -= size;
            }

            return dataBuffer;
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int length, CancellationToken ct)
        {
            Parameter.RequiresNotNull(buffer);
            Parameter.Requires(offset >= 0);
            // The requested range must fit inside the buffer: offset + length may not pass
            // buffer.Length.
            Parameter.Requires(offset + length <= buffer.Length);

            try
            {
                return await innerStream.ReadAsync(buffer, offset, length, ct).WithCancellationAsync(CleanupAsync, ct);
            }
            catch (SocketException sexc)
            {
                throw new RemoteAccessStreamException(
                    "The underlying socket was closed, while reading, with error code: " + sexc.ErrorCode, sexc);
            }
            catch (IOException ioexc)
            {
                // An IOException wrapping a SocketException is reported as end of stream on reads,
                // while WriteAsync reports the same case as a plain RemoteAccessStreamException.
                var socketException = ioexc.InnerException as SocketException;

                if (socketException != null)
                {
                    throw new RemoteAccessEndOfStreamException(
                        "The underlying socket was closed, while reading, with error code: " + socketException.ErrorCode,
                        ioexc);
                }

                throw new RemoteAccessStreamException("There was a failure while reading from the network.", ioexc);
            }
            catch (NotSupportedException nsexc)
            {
                throw new RemoteAccessStreamException("The stream does not support reading.", nsexc);
            }
            catch (ObjectDisposedException oexc)
            {
                throw new RemoteAccessStreamException("The stream has been disposed or closed.", oexc);
            }
            catch (NullReferenceException nrexc)
            {
                // A NullReferenceException arises when innerStream is null after Dispose, so it is
                // reported as a disposed stream.
                throw new RemoteAccessStreamException("The stream has been disposed or closed.", nrexc);
            }
            catch (InvalidOperationException ioex)
            {
                throw new RemoteAccessStreamException("The stream is currently in use by a previous read operation.", ioex);
            }
        }

        public async Task WriteAsync(byte[] buffer, int offset, int length, CancellationToken ct)
        {
            Parameter.RequiresNotNull(buffer);
            Parameter.Requires(offset >= 0);
            Parameter.Requires(offset + length <= buffer.Length);

            try
            {
                await innerStream.WriteAsync(buffer, offset, length, ct).WithCancellationAsync(CleanupAsync, ct);
            }
            catch (SocketException sexc)
            {
                throw new RemoteAccessStreamException(
                    "The underlying socket was closed, while writing, with error code: " + sexc.ErrorCode, sexc);
            }
            catch (IOException ioexc)
            {
                var socketException = ioexc.InnerException as SocketException;

                if (socketException != null)
                {
                    throw new RemoteAccessStreamException(
                        "The underlying socket was closed, while writing, with error code: " + socketException.ErrorCode,
                        ioexc);
                }

                throw new RemoteAccessStreamException("There was a failure while writing to the network.", ioexc);
            }
            catch (NotSupportedException nsexc)
            {
                throw new RemoteAccessStreamException("The stream does not support writing.", nsexc);
            }
            catch (ObjectDisposedException oexc)
            {
                throw new RemoteAccessStreamException("The stream has been disposed or closed.", oexc);
            }
            catch (NullReferenceException nrexc)
            {
                throw new RemoteAccessStreamException("The stream has been disposed or closed.", nrexc);
            }
            catch (InvalidOperationException ioex)
            {
                throw new RemoteAccessStreamException("The stream is currently in use by a previous write operation.", ioex);
            }
        }

        public void Close()
        {
            try
            {
                // Close leaves innerStream and isDisposed unchanged, so a later Dispose still
                // disposes the same stream.
                innerStream.Close();
            }
            catch (ObjectDisposedException oex)
            {
                Log.Debug("Closing disposed stream threw an exception", oex);
            }
        }

        public async Task<bool> EnableClientSslAsync(X509Certificate2 applicationCertificate, DeviceCertificate deviceCertificate, CancellationToken ct)
        {
            // Once SSL is on, the call returns true without using the certificate arguments.
            if (isSslStream)
            {
                return true;
            }

            // The new SSL stream wraps the current innerStream, and isSslStream is set only after
            // it is returned. If creation throws, the plain stream stays in place and a later call
            // tries again.
            innerStream = await sslConnectionService.CreateClientSslStreamAsync(innerStream, applicationCertificate, deviceCertificate, ct);
            isSslStream = true;
            return true;
        }

        public async Task<bool> EnableServerSslAsync(X509Certificate2 applicationCertificate, string clientFingerprint, CancellationToken ct)
        {
            if (isSslStream)
            {
                return true;
            }

            // Works like the client side, but the service is given the expected client fingerprint
            // instead of a device certificate.
            innerStream = await sslConnectionService.CreateServerSslStreamAsync(innerStream, applicationCertificate, clientFingerprint, ct);
            isSslStream = true;
            return true;
        }

        public void Dispose()
        {
            // After the first dispose innerStream is null, so repeated calls return here without
            // disposing again.
            if (innerStream != null)
            {
                Dispose(true);

                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    innerStream.Dispose();
                    innerStream = null;

                    isDisposed = true;
                }
            }
        }

        /// <summary>
        /// Awaits the operation's task; if it finishes normally the inner stream is disposed, using
        /// ?. because Dispose may already have cleared it. The listed exceptions are logged at
        /// debug level and swallowed, while any other type propagates.
        /// </summary>
        private async Task CleanupAsync(Task task)
        {
            try
            {
                await task;
                innerStream?.Dispose();
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Stream Canceled");
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Stream closed");
            }
            catch (SocketException sexc)
            {
                Log.Debug(sexc);
            }
            catch (IOException ioexc)
            {
                Log.Debug(ioexc);
            }
            catch (NotSupportedException nsexc)
            {
                Log.Debug(nsexc);
            }
            catch (RemoteAccessStreamException raexc)
            {
                Log.Debug(raexc);
            }
        }

        private static void ThrowRemoteAccessStreamException(int messageLength, int bytesToRead)
        {
            // With messageLength 20, bytesToRead 20 means no byte arrived, which is a clean end of
            // stream. Bytes ToRead 8 means 12 bytes were read and gives a
            // RemoteAccessStreamException saying "Read 12 bytes, expected 20 bytes."
            var bytesRead = messageLength - bytesToRead;

            var reason =
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Message length shorter than expected. Read {0} bytes, expected {1} bytes.",
                    bytesRead,
                    messageLength);

            if (bytesRead == 0)
            {
                Log.Debug($"End of stream");
                throw new RemoteAccessEndOfStreamException(reason, null);
            }

            Log.Debug($"Unexpected end of stream, {reason}");
            throw new RemoteAccessStreamException(reason, null);
        }
    }
}
