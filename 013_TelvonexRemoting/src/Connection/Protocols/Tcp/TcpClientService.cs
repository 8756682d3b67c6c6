/*
 * Opens an outgoing connection and turns it into an authenticated pipe. OpenPipeAsync turns the
 * remote host and port into a DnsEndPoint and connects through ITcpService with a ten-second
 * timeout. SecureStreamAsync then runs client-side TLS, requires a credential, writes the
 * negotiate header and authenticates. The resulting TcpPipe carries the server certificate
 * returned by the TLS step and no remote identity. Socket errors are converted to WCF
 * communication exceptions, and once the stream exists any failure disposes it before the
 * exception propagates.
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
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.Protocols.Tcp
{
    internal class TcpClientService : ITcpClientService
    {
        private static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(10);

        private readonly IPeerCertificate peerCertificate;
        private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;
        private readonly ITcpService tcpService;

        public TcpClientService(IPeerCertificate peerCertificate, ICustomCertificateValidatorProvider customCertificateValidatorProvider, ITcpService tcpService)
        {
            this.peerCertificate = peerCertificate;
            this.customCertificateValidatorProvider = customCertificateValidatorProvider;
            this.tcpService = tcpService;
        }

        /// <summary>
        /// Callers see only CommunicationException types. SecurityAccessDeniedException and other
        /// CommunicationException subclasses are logged and rethrown unchanged, SocketException is
        /// mapped by ToCommunicationException, and anything else is wrapped with its message kept.
        /// </summary>
        public async Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                Log.Debug("Connect to {0}, authenticate: '{1}'", remoteUri, remoteUri.Credential != null);
                var tcpStream = await ConnectAsync(remoteUri, ct);
                return await SecureStreamAsync(remoteUri, ct, tcpStream);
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
            try
            {
                var serverCertificate = await SetupTlsAsync(tcpStream, remoteUri, ct);

                // Credentials are checked only after the TLS handshake has completed; a missing
                // credential throws here and the catch below disposes the stream.
                if (remoteUri.Credential == null)
                    throw new SecurityAccessDeniedException("Securing stream requires credentials");

                // The header must come before authentication, since the server reads it line by
                // line and refuses to authenticate unless its first line matches.
                await WriteAuthenticationHeaderAsync(tcpStream, ct);
                await AuthenticateAsync(remoteUri.Credential, ct, tcpStream);
                var pipeId = new PipeId(null);
                return new TcpPipe(tcpStream, pipeId, null, serverCertificate);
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
            return tcpStream.SetupClientSideTlsAsync(peerCertificate.ClientCertificate, GetCertificateValidator(remoteUri), ct);
        }

        private async Task<TcpStream> ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            var tcpPeerEndPoint = new DnsEndPoint(remoteUri.Host, remoteUri.Port);
            return await tcpService.ConnectAsync(tcpPeerEndPoint, ConnectionTimeout, ct);
        }

        /// <summary>
        /// Maps by socket error code. 10061 gives EndpointNotFoundException, 995, 10004 and 10060
        /// give the timeout form from ToTimeoutException, and every other code gives a plain
        /// CommunicationException whose text holds the code, URI and message.
        /// </summary>
        private static Exception ToCommunicationException(SocketException e, RemoteUri remoteUri)
        {
            var message = $"Failed with {e.ErrorCode}, {remoteUri} {e.Message}";

            if (e.ErrorCode == 10061)
                return new EndpointNotFoundException(message, e);

            if (e.ErrorCode == 995 || e.ErrorCode == 10004 || e.ErrorCode == 10060)
                return ToTimeoutException(e, remoteUri);

            return new CommunicationException(message, e);
        }

        private static Exception ToTimeoutException(Exception e, RemoteUri remoteUri)
        {
            var message = $"Timeout {remoteUri}";
            // Timeouts surface as EndpointNotFoundException, with a TimeoutException wrapping the
            // socket error kept as its inner exception.
            return new EndpointNotFoundException(message, new TimeoutException(message, e));
        }

        private CustomCertificateValidator GetCertificateValidator(RemoteUri remoteUri)
        {
            // A validator set on the URI takes precedence; the provider's validator is used only
            // when the URI has none.
            return remoteUri.CustomCertificateValidator ?? customCertificateValidatorProvider.GetCustomCertificateValidator();
        }

        private static async Task WriteAuthenticationHeaderAsync(Stream tcpStream, CancellationToken ct)
        {
            // The header constant is followed by CRLF CRLF, which is the header line plus the
            // blank line the server also consumes; flushing pushes it out before authentication
            // starts.
            var negotiateUAHeader = Format.Text("{0}\r\n\r\n", Constants.NegotiateUserAgentAuthenticationHeader);
            var negotiateUABytes = Encoding.UTF8.GetBytes(negotiateUAHeader);
            await tcpStream.WriteAsync(negotiateUABytes, 0, negotiateUABytes.Length, ct);
            await tcpStream.FlushAsync(ct);
        }
    }
}
