/*
 * Wraps a response body stream so that disposing the body also disposes the wrapper holding the
 * response and the client that produced it. Reading, seeking and writing pass straight to the
 * inner stream, so the caller can hand out one object and need not track the other two.
 */
namespace IxtaLin.Cgi.Private
{
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A response body stream that owns the client and response it came from and disposes them with itself.
    /// </summary>
    internal class CgiClientWrapperStream : Stream
    {
        private readonly Stream inner;
        /// <summary>
        /// Owner of the response and client. It lives only as long as this stream.
        /// </summary>
        private readonly ICgiClientWrapper wrapper;

        public CgiClientWrapperStream(Stream inner, ICgiClientWrapper wrapper)
        {
            this.inner = inner;
            this.wrapper = wrapper;
        }

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => inner.CanSeek;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => inner.Length;

        public override long Position
        {
            get => inner.Position;
            set => inner.Position = value;
        }

        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => inner.ReadAsync(buffer, offset, count, cancellationToken);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => inner.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

        /// <summary>
        /// The body is closed before the response and client behind it. A managed Dispose call
        /// releases all three, and the finalizer path releases only the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
                wrapper.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
