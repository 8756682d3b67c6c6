namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

using Telvonex.MediaStreaming.DataStreaming;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using static Telvonex.Core.Logging.Log;
using Telvonex.Core.Contracts;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using Telvonex.Core.Logging;

/// <summary>
/// Data channel to handle RTSP through HTTP GET and POST
/// channels, with base64 encoding of the data posted.
/// </summary>
internal class RtspHttpDataChannel : IRtspHttpDataChannel
{
    private readonly ILog log = Create();
    private readonly IExtendedDataChannel httpGetChannel;
    private readonly IDataChannel httpPostChannel;
    private readonly bool useCarelessMode;
    private bool isDisposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="RtspHttpDataChannel"/>.
    /// </summary>
    /// <param name="httpGetChannel">HTTP GET channel used for reading data.</param>
    /// <param name="httpPostChannel">HTTP POST channel used for writing data.</param>
    /// <param name="useCarelessMode">
    /// Indicates whether device streaming tweaks should be activated
    /// prior to setup.
    /// </param>
    public RtspHttpDataChannel(IExtendedDataChannel httpGetChannel,
        IDataChannel httpPostChannel,
        bool useCarelessMode)
    {
        this.httpGetChannel = httpGetChannel;
        this.httpPostChannel = httpPostChannel;
        this.useCarelessMode = useCarelessMode;

        log.Debug("Constructing");
    }

    /// <inheritdoc />
    public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        ThrowIfDisposed();
        return httpGetChannel.ReadAsync(buffer, offset, count, ct);
    }

   /// <inheritdoc />
    public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        ThrowIfDisposed();
        return httpGetChannel.Read(buffer, offset, count, ct);
    }

    /// <summary>
    /// Only the asynchronous write path is supported; callers must use WriteAsync.
    /// </summary>
    public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        throw new NotSupportedException();
    }

    // <inheritdoc />
    public Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
    {
        ThrowIfDisposed();
        return httpGetChannel.ReadAsync(numberBytes, ct);
    }

    // <inheritdoc />
    public Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
    {
        Parameter.RequiresNotNull(data);
        ThrowIfDisposed();
        // The POST body carries only base64 text, so every byte written is encoded first; the
        // posted length is about four thirds of the input, e.g. 3 bytes become 4 ASCII characters.
        string base64String = Convert.ToBase64String(data.ToArray());
        byte[] base64StringData = Encoding.ASCII.GetBytes(base64String);
        log.Trace("Post {0} bytes data", base64StringData.Length);
        return httpPostChannel.WriteAsync(base64StringData, ct);
    }

    // <inheritdoc />
    public Task WriteAsync(IEnumerable<byte> data, bool isRtcp, CancellationToken ct)
    {
        Parameter.RequiresNotNull(data);
        ThrowIfDisposed();

        // In careless mode RTCP bypasses the POST channel and goes raw, unencoded, over the GET
        // channel; all other data, and RTCP when the mode is off, is base64 posted.
        if (useCarelessMode && isRtcp)
        {
            log.Trace("Write {0} bytes data on GET channel", data.Count());
            return httpGetChannel.WriteAsync(data, ct);
        }
        else
        {
            return WriteAsync(data, ct);
        }
    }

    // <inheritdoc />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "RTSP through HTTP channel based on: {0}", httpGetChannel);
    }

    /// <summary>
    /// Dispose instance.
    /// </summary>
    /// <param name="disposing">
    /// A boolean to determine if the method has been called from Dispose or from Finalizer.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        // Dispose may run more than once; only the first call disposes the two channels, and later
        // reads and writes throw ObjectDisposedException.
        if (!isDisposed)
        {
            if (disposing)
            {
                log.Debug("Disposing");
                DisposeManagedResources();
            }

            isDisposed = true;
        }
    }

    /// <summary>
    /// This instance owns both HTTP channels, so disposing it closes the GET and POST connections.
    /// </summary>
    private void DisposeManagedResources()
    {
        httpGetChannel.Dispose();
        httpPostChannel.Dispose();
    }

    private void ThrowIfDisposed()
    {
        ObjectDisposedException.ThrowIf(isDisposed, GetType().FullName);
    }
}
