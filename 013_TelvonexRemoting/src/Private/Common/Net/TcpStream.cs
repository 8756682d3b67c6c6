/*
 * Lets a connected TCP stream be upgraded in place. Negotiate authentication and TLS each build a
 * wrapper around the current Stream and swap it into the base AsyncStream before their handshake
 * starts, so every later read and write goes through the newest layer. Running authentication and
 * then TLS therefore stacks an SslStream over a NegotiateStream. Each handshake method turns the
 * begin/end callback pattern into a task and maps its failures to security exceptions. On success
 * it records a connection-type marker, which ToString prints between the two endpoints, and the
 * TLS methods also return the peer certificate captured during validation.
 */
namespace Telvonex.Remoting.Private.Common.Net
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Principal;
    using System.ServiceModel.Security;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Logging;
    using Telvonex.Remoting.Common;
    using Telvonex.Romeo;
    using Telvonex.Romeo.Extensions;

    using Common;

    /// <summary>
    /// Extends the Tcp stream to provide the authentication and
    /// tls setup methods
    /// </summary>
    internal class TcpStream : AsyncStream
    {
        /// <summary>
        /// Kept next to the wrapped stream so that CloseWrite can shut down the socket directly and
        /// Dispose can close the client after the stream.
        /// </summary>
        private readonly TcpClient tcpClient;
        /// <summary>
        /// Used only by ToString to pick the arrow direction; it does not limit which handshake
        /// methods may be called.
        /// </summary>
        private readonly bool isClientStream;
        private bool isDisposed;
        /// <summary>
        /// Filled by ValidateCertificate during a TLS handshake, before the End call returns, and
        /// handed back as the result of both TLS methods.
        /// </summary>
        private readonly Volatile<X509Certificate2> remoteCertificate = new Volatile<X509Certificate2>();
        /// <summary>
        /// These markers appear in ToString next to the arrow, e.g. a client over TLS prints
        /// '=&gt;' and a server after negotiate authentication prints '&lt;#'.
        /// </summary>
        private static readonly string SecureConnection = "#";
        private static readonly string TlsConnection = "=";
        private static readonly string UnsecuredConnection = "-";
        /// <summary>
        /// Starts unsecured and is overwritten by whichever handshake last succeeded, so after
        /// negotiate and then TLS it shows the TLS marker.
        /// </summary>
        private string connectionType = UnsecuredConnection;

        /// <summary>
        /// Constructs a type in preparation for its <see cref="Stream"/>
        /// to be connected
        /// </summary>
        /// <remarks>
        /// Because this type must be created before a connection is
        /// established, it must access the tcp client 
        /// </remarks>
        private TcpStream(TcpClient tcpClient, Stream stream, bool isClientStream)
            :base (stream)
        {
            this.tcpClient = tcpClient;
            this.isClientStream = isClientStream;
            // Both endpoints are read from the socket once here and cached, so the address and
            // port properties never query the socket again.
            LocalEndPoint = GetDnsEndPoint(tcpClient.Client.LocalEndPoint);
            RemoteEndPoint = GetDnsEndPoint(tcpClient.Client.RemoteEndPoint);
        }


        public virtual DnsEndPoint LocalEndPoint { get; private set; }

        public virtual string LocalAddress { get { return LocalEndPoint.Host; } }

        public virtual int LocalPort { get { return LocalEndPoint.Port; } }

        public virtual DnsEndPoint RemoteEndPoint { get; private set; }

        public virtual string RemoteAddress { get { return RemoteEndPoint.Host; } }

        public virtual int RemotePort { get { return RemoteEndPoint.Port; } }

        /// <summary>
        /// Client and server streams differ only in how ToString draws the arrow.
        /// </summary>
        public static TcpStream CreateClientStream(TcpClient tcpClient, Stream stream)
        {
            return new TcpStream(tcpClient, stream, isClientStream: true);
        }

        public static TcpStream CreateServerStream(TcpClient tcpClient, Stream stream)
        {
            return new TcpStream(tcpClient, stream, isClientStream: false);
        }


        /// <summary>
        /// Authenticates connection as a server
        /// </summary>
        /// <remarks>
        /// The current <see cref="Stream"/> is replaced by a new
        /// authenticating stream
        /// </remarks>
        public virtual Task<IIdentity> AuthenticateAsServerAsync(CancellationToken ct)
        {
            TaskCompletionSource<IIdentity> tcs = new TaskCompletionSource<IIdentity>();
            // A TaskCompletionSource keeps only its first outcome, so once the task has been
            // cancelled the handshake below still runs, but whatever the callback sets afterwards
            // is ignored.
            tcs.TrySetCanceledFrom(ct);

            // The wrapper replaces base.Stream before the handshake begins, so the handshake bytes
            // and all later traffic pass through it.
            NegotiateStream secureStream = new NegotiateStream(base.Stream);
            base.Stream = secureStream;

            // Uses the process's default credentials with ProtectionLevel.None, so messages are
            // neither signed nor encrypted; Identification lets the server learn the client's
            // identity without impersonating it.
            secureStream.BeginAuthenticateAsServer(CredentialCache.DefaultNetworkCredentials,
                                                    ProtectionLevel.None, 
                                                    TokenImpersonationLevel.Identification,
                                                    ar => {
                                                        // Cancellation is only noticed once the callback
                                                        // fires; the End call is still made so the
                                                        // handshake's own outcome is observed.
                                                        if (ct.IsCancellationRequested) tcs.TrySetCanceled();

                                                        try
                                                        {
                                                            secureStream.EndAuthenticateAsServer(ar);

                                                            // A SecurityNegotiationException thrown here is
                                                            // caught by the general handler below and wrapped in
                                                            // a second SecurityNegotiationException.
                                                            ThrowIfNotAuthenticated();
                                                            connectionType = SecureConnection;

                                                            // The result is the client identity established by
                                                            // the negotiate exchange.
                                                            tcs.TrySetResult(secureStream.RemoteIdentity);
                                                        }
                                                        catch (AuthenticationException authEx)
                                                        {
                                                            // An AuthenticationException, such as rejected
                                                            // credentials, becomes access denied; any other
                                                            // exception type becomes a negotiation error below.
                                                            tcs.TrySetException(new SecurityAccessDeniedException(authEx.Message, authEx));
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            tcs.TrySetException(new SecurityNegotiationException(ex.Message, ex));
                                                        }
                                                    }, 
                                                    null);

            return tcs.Task;
        }

        /// <summary>
        /// Authenticates connection as a client
        /// </summary>
        /// <remarks>
        /// The current <see cref="Stream"/> is replaced by a new
        /// authenticating stream
        /// </remarks>
        public virtual Task AuthenticateAsClientAsync(NetworkCredential credential, CancellationToken ct)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            tcs.TrySetCanceledFrom(ct);

            // A null credential falls back to the process's default network credentials.
            credential = credential ?? CredentialCache.DefaultNetworkCredentials;

            NegotiateStream secureStream = new NegotiateStream(base.Stream);
            base.Stream = secureStream;

            secureStream.BeginAuthenticateAsClient(credential, string.Empty, 
                                                    ProtectionLevel.None, 
                                                    TokenImpersonationLevel.Identification,
                                                    ar => {
                                                        try
                                                        {
                                                            // Unlike the server path, this check sits inside the
                                                            // try; in both cases the End call still follows it.
                                                            if (ct.IsCancellationRequested) tcs.TrySetCanceled();

                                                            secureStream.EndAuthenticateAsClient(ar);

                                                            ThrowIfNotAuthenticated();
                                                            connectionType = SecureConnection;

                                                            // The bool is only a completion signal; callers get
                                                            // a plain Task with no value.
                                                            tcs.TrySetResult(true);
                                                        }
                                                        catch (AuthenticationException authEx)
                                                        {
                                                            tcs.TrySetException(new SecurityAccessDeniedException(authEx.Message, authEx));
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            tcs.TrySetException(new SecurityNegotiationException(ex.Message, ex));
                                                        }
                                                    },
                                                    null);

            return tcs.Task;
        }

        /// <summary>
        /// Sets up the server side to establish an encrypted and secured
        /// connection with the client asynchronously
        /// </summary>
        public virtual Task<X509Certificate2> SecureAsServerAsync(X509Certificate serverCertificate,
                                                CertificateValidator certificateValidator,
                                                CancellationToken ct)
        {
            TaskCompletionSource<X509Certificate2> tcs = new TaskCompletionSource<X509Certificate2>();
            tcs.TrySetCanceledFrom(ct);

            // With leaveInnerStreamOpen false, disposing the SslStream also closes the stream it
            // wraps; the validation callback ignores the chain and defers to ValidateCertificate.
            SslStream secureStream = new SslStream(base.Stream, false, 
                                                    (src, certificate, chain, errors) => ValidateCertificate(certificate, errors, certificateValidator),
                                                    null, EncryptionPolicy.RequireEncryption);
            base.Stream = secureStream;

            // The server asks for a client certificate, allows only TLS 1.2 and checks revocation;
            // any policy problem reaches ValidateCertificate as SslPolicyErrors.
            secureStream.BeginAuthenticateAsServer(serverCertificate, clientCertificateRequired: true, enabledSslProtocols: SslProtocols.Tls12, checkCertificateRevocation: true,
                                                        asyncCallback: ar => {
                                                            if (ct.IsCancellationRequested) tcs.TrySetCanceled();
                                                            
                                                            try
                                                            {
                                                                secureStream.EndAuthenticateAsServer(ar);

                                                                // Requires the resulting stream to report
                                                                // encryption, not just authentication.
                                                                ThrowIfNotSecure();
                                                                connectionType = TlsConnection;
                                                                
                                                                // Returns whatever ValidateCertificate stored while
                                                                // this handshake ran.
                                                                tcs.TrySetResult(remoteCertificate);
                                                            }
                                                            catch (AuthenticationException authEx)
                                                            {
                                                                tcs.TrySetException(new SecurityAccessDeniedException(authEx.Message, authEx));
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                tcs.TrySetException(new SecurityNegotiationException(ex.Message, ex));
                                                            }
                                                        },
                                                        asyncState: null);

            return tcs.Task;
        }

        /// <summary>
        /// Sets up the client side to establish an encrypted and secured
        /// connection with the server asynchronously
        /// </summary>
        public virtual Task<X509Certificate2> SetupClientSideTlsAsync(X509Certificate clientCertificate,
                                                CertificateValidator certificateValidator,
                                                CancellationToken ct)
        {
            TaskCompletionSource<X509Certificate2> tcs = new TaskCompletionSource<X509Certificate2>();
            tcs.TrySetCanceledFrom(ct);

            SslStream secureStream = new SslStream(base.Stream, false, 
                                                    (src, certificate, chain, errors) => ValidateCertificate(certificate, errors, certificateValidator),
                                                    ClientCertificateSelection, EncryptionPolicy.RequireEncryption);
            base.Stream = secureStream;

            // The collection holds exactly the supplied certificate, so index 0 in
            // ClientCertificateSelection refers to it.
            X509CertificateCollection clientCerts = new X509CertificateCollection();
            clientCerts.Add(clientCertificate);

            secureStream.BeginAuthenticateAsClient(string.Empty, clientCerts, SslProtocols.Tls12, checkCertificateRevocation: true,
                                                    asyncCallback: ar => {
                                                        if (ct.IsCancellationRequested) tcs.TrySetCanceled();

                                                        try
                                                        {
                                                            secureStream.EndAuthenticateAsClient(ar);

                                                            // The same encryption check as the server path, so
                                                            // both sides reject an unencrypted result.
                                                            ThrowIfNotSecure();
                                                            connectionType = TlsConnection;

                                                            tcs.TrySetResult(remoteCertificate);
                                                        }
                                                        catch (AuthenticationException authEx)
                                                        {
                                                            tcs.TrySetException(new SecurityAccessDeniedException(authEx.Message, authEx));
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            tcs.TrySetException(new SecurityNegotiationException(ex.Message, ex));
                                                        }
                                                    },
                                                    asyncState: null);

            return tcs.Task;
        }

        /// <summary>
        /// Shuts down any further transmissions
        /// over the stream
        /// </summary>
        public virtual void CloseWrite()
        {
            // Sends a TCP FIN so the peer reads end of stream, while this side can still receive.
            tcpClient.Client.Shutdown(SocketShutdown.Send);
        }

        /// <summary>
        /// Converts to string in the form
        /// [L-IP]:[L-port] [conn-type] [R-IP]:[R-port]
        /// </summary>
        public override string ToString()
        {
            return isClientStream ? $"{LocalEndPoint.Host}:{LocalEndPoint.Port} {connectionType}> {RemoteEndPoint.Host}:{RemoteEndPoint.Port}" : 
                                    $"{LocalEndPoint.Host}:{LocalEndPoint.Port} <{connectionType} {RemoteEndPoint.Host}:{RemoteEndPoint.Port}";
        }

        protected override void Dispose(bool disposing)
        {
            // Closes the current Stream, which is the outermost wrapper, then the TCP client; the
            // flag is set even when disposing is false, so any later call does nothing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    Stream.Close();
                    tcpClient.Close();
                }
            }
            isDisposed = true;
        }

        private static DnsEndPoint GetDnsEndPoint(EndPoint endPoint)
        {
            DnsEndPoint nonDefaultEndpoint = endPoint as DnsEndPoint;
            if(nonDefaultEndpoint != null) return nonDefaultEndpoint;
            IPEndPoint _endPoint = (IPEndPoint)endPoint;
            return new DnsEndPoint(_endPoint.Address.ToString(), _endPoint.Port);
        }

        private bool ValidateCertificate(X509Certificate certificate, SslPolicyErrors sslPolicyErrors, CertificateValidator certificateValidator)
        {
            // No policy errors means the platform's checks passed, so the certificate is accepted
            // without asking the caller's validator; otherwise the validator decides, given the
            // cached remote endpoint.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                StoreRemoteCertificate(certificate);
                return true;
            }
            else if (certificateValidator(certificate, RemoteEndPoint))
            {
                StoreRemoteCertificate(certificate);
                return true;
            }
            else
            {
                // Only the certificate hash is logged, which identifies the rejected certificate
                // without writing out its contents.
                string cert = certificate.GetCertHashString();
                Log.Warn("Certificate validation failed  {0} = '{1}'", this.RemoteEndPoint, cert);
                return false;
            }
        }

        private void StoreRemoteCertificate(X509Certificate certificate)
        {
            // Exporting to DER and importing into a new X509Certificate2 gives a separate
            // certificate object from the one the SslStream passed in.
            byte[] rawCertificate = certificate.Export(X509ContentType.Cert);
            X509Certificate2 remote = new X509Certificate2();
            remote.Import(rawCertificate);
            remoteCertificate.Set(remote);
        }

        private void ThrowIfNotAuthenticated()
        {
            // Checks only that the current Stream is an AuthenticatedStream, not whether it signs
            // or encrypts.
            var authStream = Stream as AuthenticatedStream;
            if (authStream == null) throw new SecurityNegotiationException("Connection not authenticated " + ToString());
        }

        private void ThrowIfNotSecure()
        {
            var authStream = Stream as AuthenticatedStream;
            // Also demands IsEncrypted, so a TLS stream negotiated without encryption fails here.
            if (authStream == null || !authStream.IsEncrypted) throw new SecurityNegotiationException("Connection not secured " + ToString());
        }

        /// <summary>
        /// Selects local certificate for client authentication
        /// </summary>
        private static X509Certificate ClientCertificateSelection(object sender, string targetHost, X509CertificateCollection localCertificates,
                                                                   X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            // Takes the first local certificate; on the TLS client path that is the single
            // certificate supplied by the caller.
            return localCertificates[0];
        }
    }
}
