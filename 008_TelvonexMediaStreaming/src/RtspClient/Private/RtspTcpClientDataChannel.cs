/*
 * TCP data channel for RTSP that adds an RTCP-aware write overload to the base channel.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.RtspClient.Private;

/// <summary>
/// <see cref="IRtspTcpClientDataChannel"/> implementation.
/// </summary>
internal class RtspTcpClientDataChannel : TcpClientDataChannel, IRtspTcpClientDataChannel
{
    public RtspTcpClientDataChannel(Stream connectionStream, TcpClient tcpClient)
        : base(connectionStream, tcpClient)
    {
    }

    /// <summary>
    /// The isRtcp flag is ignored, so RTP and RTCP data both go through the same base write on the
    /// single TCP stream.
    /// </summary>
    public Task WriteAsync(IEnumerable<byte> data, bool isRtcp, CancellationToken ct)
    {
        return WriteAsync(data, ct);
    }
}
