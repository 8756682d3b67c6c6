/*
 * Opens an authenticated client connection to a remote endpoint and wraps it as a packet pipe.
 * OpenPipeAsync first connects through the TCP service with a 10-second connect timeout. It then
 * runs the handshake under a 30-second limit: TLS with the client certificate, a plain header
 * line, then credential authentication over the secured stream. Failures are mapped to WCF
 * communication exceptions so callers see one family of errors, and a stream that fails the
 * handshake is disposed before the error propagates.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Security;

namespace Telvonex.Remoting.Private.Protocols.Tcp;

internal class TcpClientService : ITcpClientService
{
    private static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(10);

    private readonly IClientCertificate clientCertificate;
    private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;
    private readonly ITcpService tcpService;

    public TcpClientService(IClientCertificate clientCertificate, ICustomCertificateValidatorProvider customCertificateValidatorProvider,
        ITcpService tcpService)
    {
        this.clientCertificate = clientCertificate;
        this.customCertificateValidatorProvider = customCertificateValidatorProvider;
        this.tcpService = tcpService;
    }

    /// <summary>
    /// Socket errors become endpoint or timeout faults through ToCommunicationException. A
    /// CommunicationException, including the SecurityAccessDeniedException for a missing
    /// credential, is logged and rethrown unchanged. Anything else, cancellation included, is
    /// wrapped in a new CommunicationException. An exception thrown inside one catch block is not
    /// caught by the later catch blocks of the same try.
    /// </summary>
    public async Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            Log.Debug("Connect to {0}, authenticate: '{1}'", remoteUri, remoteUri.Credential != null);
            var tcpStream = await ConnectAsync(remoteUri, ct);
            var securedPipe = await SecureStreamAsync(remoteUri, ct, tcpStream);
            return securedPipe;
        }
        catch (SocketException e)
        {
            throw ToCommunicationException(e, remoteUri);
        }
        catch (CommunicationException e)
        {
            Log.Warn("Failed to connect to {0}, {1}", remoteUri, e.Message);
            throw;
        }
        catch (Exception e)
        {
            Log.Warn("Failed to connect to {0}, {1}", remoteUri, e);
            throw new CommunicationException(e.Message, e);
        }
    }

    private async Task<TcpPipe> SecureStreamAsync(RemoteUri remoteUri, CancellationToken ct, TcpStream tcpStream)
    {
        var handshakeTimeout = TimeSpan.FromSeconds(30);
        // Linking to the caller's token lets either the caller or the handshake timeout cancel
        // every handshake step through one token.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        try
        {
            linkedCts.CancelAfter(handshakeTimeout);
            var handshakeToken = linkedCts.Token;

            var serverCertificate = await SetupTlsAsync(tcpStream, remoteUri, handshakeToken);

            // The credential check comes after TLS, so a URI without credentials still completes
            // the TLS exchange before failing; the catch below then disposes the stream.
            if (remoteUri.Credential == null)
            {
                throw new SecurityAccessDeniedException("Securing stream requires credentials.");
            }

            await WriteAuthenticationHeaderAsync(tcpStream, handshakeToken);
            await AuthenticateAsync(remoteUri.Credential, handshakeToken, tcpStream);

            var pipeId = new PipeId();
            // The client side has no remote identity to report, so null is passed; the server
            // certificate captured during TLS becomes the pipe's RemoteCertificate.
            return new TcpPipe(tcpStream, pipeId, null, serverCertificate);
        }
        catch (OperationCanceledException)
        {
            // The external token is checked first, so when both fired the log names the caller;
            // either way the stream is disposed and the cancellation rethrown.
            if (ct.IsCancellationRequested)
            {
                Log.Warn("SecureStreamAsync canceled by external token {0}", remoteUri);
            }
            else if (linkedCts.IsCancellationRequested)
            {
                Log.Warn("SecureStreamAsync canceled by handshake timeout after {0}", handshakeTimeout);
            }

            tcpStream.Dispose();
            throw;
        }
        catch (Exception e)
        {
            Log.Warn("Failed to SecureStreamAsync {0}, {1}", tcpStream, e);
            tcpStream.Dispose();
            throw;
        }
    }

    private static Task AuthenticateAsync(NetworkCredential credential, CancellationToken ct, TcpStream tcpStream)
    {

        return tcpStream.AuthenticateAsClientAsync(credential, ct);
    }

    private Task<X509Certificate2> SetupTlsAsync(TcpStream tcpStream, RemoteUri remoteUri, CancellationToken ct)
    {
        return tcpStream.SetupClientSideTlsAsync(clientCertificate.Certificate, GetCertificateValidator(remoteUri), ct);
    }

    private async Task<TcpStream> ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
    {
        EndPoint remoteEndPoint = new DnsEndPoint(remoteUri.Host, remoteUri.Port);
        return await tcpService.ConnectAsync(remoteEndPoint, ConnectionTimeout, ct);
    }

    /// <summary>
    /// Example: ConnectionRefused yields EndpointNotFoundException; TimedOut, Interrupted or
    /// OperationAborted yield an EndpointNotFoundException whose inner exception is a
    /// TimeoutException; any other code becomes a plain CommunicationException carrying the code
    /// and URI in its message.
    /// </summary>
    private static Exception ToCommunicationException(SocketException e, RemoteUri remoteUri)
    {
        var message = $"Failed with {e.ErrorCode}, {remoteUri} {e.Message}";

        if (e.ErrorCode == (int)SocketError.ConnectionRefused)
        {
            return new EndpointNotFoundException(message, e);
        }

        if (e.ErrorCode == (int)SocketError.OperationAborted ||
            e.ErrorCode == (int)SocketError.Interrupted ||
            e.ErrorCode == (int)SocketError.TimedOut)
        {
            return ToTimeoutException(e, remoteUri);
        }

        return new CommunicationException(message, e);
    }

    private static Exception ToTimeoutException(Exception e, RemoteUri remoteUri)
    {
        var message = $"Timeout {remoteUri}";
        var timeoutException = new TimeoutException(message, e);
        return new EndpointNotFoundException(message, timeoutException);
    }

    private CustomCertificateValidator GetCertificateValidator(RemoteUri remoteUri)
    {
        // A validator set on the URI takes precedence over the provider's default.
        return remoteUri.CustomCertificateValidator ?? customCertificateValidatorProvider.GetCustomCertificateValidator();
    }

    private static async Task WriteAuthenticationHeaderAsync(Stream tcpStream, CancellationToken ct)
    {
        // The server reads exactly 31 bytes and trims trailing CR and LF before comparing. This
        // UTF-8 text, the header plus the four bytes of CRLFCRLF, must therefore encode to 31
        // bytes, leaving 27 for the header constant.
        var headerText = Format.Text("{0}\r\n\r\n", Constants.NegotiateUserAgentAuthenticationHeader);
        var headerBuffer = Encoding.UTF8.GetBytes(headerText);
        await tcpStream.WriteAsync(headerBuffer, 0, headerBuffer.Length, ct);
        // Flushing pushes the header out before authentication begins, because the server reads
        // the header before its own authentication step.
        await tcpStream.FlushAsync(ct);
    }
}
