/*
 * Wraps a connected TcpClient and its stream as an asynchronous stream that can be upgraded in
 * place with Windows Negotiate authentication or TLS. Each upgrade method builds a NegotiateStream
 * or SslStream over the current Stream, installs it as Stream and starts the handshake. The
 * handshake callback completes a TaskCompletionSource, turning AuthenticationException into
 * SecurityAccessDeniedException and any other failure into SecurityNegotiationException. During
 * TLS, ValidateCertificate decides on the peer certificate and stores the accepted one, which the
 * task then returns. The factories decide the client or server direction and whether a name
 * validator is present.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Common.Net
{
	/// <summary>
	/// A generic stream for asynchronous TC network communication.
	/// </summary>
	public class TcpStream : AsyncStream
	{
		/// <summary>
		/// These are markers that ToString prints between the two endpoints. The stream shows -
		/// until a handshake succeeds, # after a Negotiate handshake and = after a TLS handshake.
		/// </summary>
		private static readonly string SecureConnection = "#";
		private static readonly string TlsConnection = "=";
		private static readonly string UnsecuredConnection = "-";
		/// <summary>
		/// This is passed as the target host to every client TLS handshake, whatever the remote
		/// address is. Checking names against the real host is left to InnerValidateCertificate.
		/// </summary>
		private static readonly string ServerNameIndicator = "windowsclientapi";

		/// <summary>
		/// This is null for streams made by the two-argument factories. In that case the
		/// subject-alternative-name fallback in InnerValidateCertificate is skipped.
		/// </summary>
		private readonly ICertificateNameValidator serverCertificateNameValidator;
		private readonly TcpClient tcpClient;

		/// <summary>
		/// ValidateCertificate fills this when it accepts the peer certificate during a TLS
		/// handshake. SecureAsServerAsync and SetupClientSideTlsAsync read it back as their result.
		/// </summary>
		private readonly Volatile<X509Certificate2> remoteCertificate = new Volatile<X509Certificate2>();

		private readonly bool isClientStream;
		/// <summary>
		/// Only a successful handshake callback changes this value.
		/// </summary>
		private string connectionType = UnsecuredConnection;
		private bool isDisposed;

		private TcpStream(ICertificateNameValidator serverCertificateNameValidator, TcpClient tcpClient, Stream stream, bool isClientStream, string remoteHost)
			: base(stream)
		{
			this.serverCertificateNameValidator = serverCertificateNameValidator;
			this.tcpClient = tcpClient;
			this.isClientStream = isClientStream;

			// Both endpoints are read once from the socket at construction and never refreshed.
			LocalEndPoint = GetDnsEndPoint(tcpClient.Client.LocalEndPoint);

			if (string.IsNullOrWhiteSpace(remoteHost))
			{
				RemoteEndPoint = GetDnsEndPoint(tcpClient.Client.RemoteEndPoint);
			}
			else
			{
				RemoteEndPoint = new DnsEndPoint(remoteHost, ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Port);
			}
		}

		/// <summary>
		/// Gets the local network address.
		/// </summary>
		public virtual DnsEndPoint LocalEndPoint { get; private set; }

		/// <summary>
		/// Gets the local address as a string (used for logging).
		/// </summary>
		public virtual string LocalAddress
		{
			get { return LocalEndPoint.Host; }
		}

		/// <summary>
		/// Gets the local port.
		/// </summary>
		public virtual int LocalPort
		{
			get { return LocalEndPoint.Port; }
		}

		/// <summary>
		/// Gets the remote network address.
		/// </summary>
		public virtual DnsEndPoint RemoteEndPoint { get; private set; }

		/// <summary>
		/// Gets the remote address as a string (used for logging).
		/// </summary>
		public virtual string RemoteAddress
		{
			get { return RemoteEndPoint.Host; }
		}

		/// <summary>
		/// Gets the remote port.
		/// </summary>
		public virtual int RemotePort
		{
			get { return RemoteEndPoint.Port; }
		}

		/// <summary>
		/// Authenticates incoming connection using NTLM.
		/// </summary>
		public virtual Task<IIdentity> AuthenticateAsServerAsync(CancellationToken ct)
		{
			// The returned task is completed only from the handshake callback below.
			var tcs = new TaskCompletionSource<IIdentity>();
			tcs.TrySetCanceledFrom(ct);

			// The wrapper is built over whatever Stream currently is and is installed before the
			// handshake starts, so all later reads and writes pass through it. Calling another
			// upgrade method afterwards layers a further wrapper on top.
			var secureStream = new NegotiateStream(Stream);
			Stream = secureStream;
			// Encryption and signing are requested only when the Kerberos development flag is set.
			// Otherwise ProtectionLevel.None authenticates the peer without protecting the data.
			secureStream.BeginAuthenticateAsServer(
				CredentialCache.DefaultNetworkCredentials,
				DevelopmentFeatures.EnableKerberos ? ProtectionLevel.EncryptAndSign : ProtectionLevel.None,
				TokenImpersonationLevel.Identification,
				ar =>
				{
					// Once the task is cancelled, the TrySet calls below leave it unchanged. The
					// handshake is still finished, and Stream stays wrapped.
					if (ct.IsCancellationRequested)
					{
						tcs.TrySetCanceled();
					}

					try
					{
						secureStream.EndAuthenticateAsServer(ar);
						// A SecurityNegotiationException thrown by this check is caught by the
						// general handler and wrapped in another SecurityNegotiationException.
						ThrowIfNotAuthenticated();
						connectionType = SecureConnection;
						tcs.TrySetResult(secureStream.RemoteIdentity);
					}
					catch (AuthenticationException ex)
					{
						// Authentication failures become access-denied errors. Every other
						// failure, including ones raised by EndAuthenticateAsServer, is reported
						// as a negotiation error.
						tcs.TrySetException(new SecurityAccessDeniedException(ex.Message, ex));
					}
					catch (Exception e)
					{
						tcs.TrySetException(new SecurityNegotiationException(e.Message, e));
					}
				}, null);

			return tcs.Task;
		}

		/// <summary>
		/// Authenticates this connection towards a server using the provided <paramref name="credential"/>.
		/// </summary>
		/// <param name="credential">Credential used when authenticating</param>
		public virtual Task AuthenticateAsClientAsync(NetworkCredential credential, CancellationToken ct)
		{
			if (credential == null)
			{
				throw new ArgumentNullException(nameof(credential));
			}

			var tcs = new TaskCompletionSource<bool>();
			tcs.TrySetCanceledFrom(ct);

			var secureStream = new NegotiateStream(Stream);
			Stream = secureStream;

			// The registered service principal name for RemoteAddress is used only when the
			// Kerberos flag is on and the lookup succeeds. Otherwise an empty name is sent.
			string expectedServicePrincipalName,
				servicePrincipalName = DevelopmentFeatures.EnableKerberos && ServicePrincipalNames.TryGetRegisteredServicePrincipalName(RemoteAddress, out expectedServicePrincipalName) ? expectedServicePrincipalName : string.Empty;
			secureStream.BeginAuthenticateAsClient(
				credential,
				servicePrincipalName,
				DevelopmentFeatures.EnableKerberos ? ProtectionLevel.EncryptAndSign : ProtectionLevel.None,
				TokenImpersonationLevel.Identification,
				ar =>
				{
					try
					{
						if (ct.IsCancellationRequested)
						{
							tcs.TrySetCanceled();
						}

						secureStream.EndAuthenticateAsClient(ar);
						ThrowIfNotAuthenticated();

						connectionType = SecureConnection;
						tcs.TrySetResult(true);
					}
					catch (AuthenticationException ex)
					{
						tcs.TrySetException(new SecurityAccessDeniedException(ex.Message, ex));
					}
					catch (Exception ex)
					{
						tcs.TrySetException(new SecurityNegotiationException(ex.Message, ex));
					}
				}, null);

			return tcs.Task;
		}

		/// <summary>
		/// Authenticates incoming connection using server certificate. Identity can be determined by validating certificate thumbprint. Server certificate understood by .NET WebSockets is configured netsh http sslcert.
		/// </summary>
		public virtual Task<X509Certificate2> SecureAsServerAsync(X509Certificate serverCertificate, CustomCertificateValidator customCertificateValidator, CancellationToken ct)
		{
			var tcs = new TaskCompletionSource<X509Certificate2>();
			tcs.TrySetCanceledFrom(ct);

			// leaveInnerStreamOpen is false, so closing this SslStream also closes the stream it
			// wraps. Every certificate decision in the handshake goes through ValidateCertificate.
			var secureStream = new SslStream(Stream, false, (src, certificate, chain, errors) => ValidateCertificate(certificate, errors, chain, customCertificateValidator), null, EncryptionPolicy.RequireEncryption);
			Stream = secureStream;
			// The server requires a client certificate, allows only TLS 1.2 and checks revocation.
			secureStream.BeginAuthenticateAsServer(serverCertificate, true, SslProtocols.Tls12, true, ar =>
			{
				if (ct.IsCancellationRequested)
				{
					tcs.TrySetCanceled();
				}

				try
				{
					secureStream.EndAuthenticateAsServer(ar);
					ThrowIfNotSecure();

					connectionType = TlsConnection;
					tcs.TrySetResult(remoteCertificate);
				}
				catch (AuthenticationException ex)
				{
					tcs.TrySetException(new SecurityAccessDeniedException(ex.Message, ex));
				}
				catch (Exception e)
				{
					tcs.TrySetException(new SecurityNegotiationException(e.Message, e));
				}
			}, null);

			return tcs.Task;
		}

		/// <summary>
		/// Authenticates this connection towards the server, using the router's certificate. Remote (server) certificate is validated using Root Certificate Authority.
		/// </summary>
		/// <param name="clientCertificate">A X509 certificate containing private key. Typically it's a certificate issued by Root Certificate Authority.</param>
		/// <param name="customCertificateValidator">Additional certificate validator which can be used to determine if connection is allowed.</param>
		public virtual Task<X509Certificate2> SetupClientSideTlsAsync(X509Certificate clientCertificate, CustomCertificateValidator customCertificateValidator, CancellationToken ct)
		{
			var tcs = new TaskCompletionSource<X509Certificate2>();
			tcs.TrySetCanceledFrom(ct);

			var secureStream = new SslStream(Stream, false, (src, certificate, chain, errors) => ValidateCertificate(certificate, errors, chain, customCertificateValidator), ClientCertificateSelection, EncryptionPolicy.RequireEncryption);
			Stream = secureStream;

			// ClientCertificateSelection always picks the first entry, which is the single
			// certificate added here.
			var clientCertificates = new X509CertificateCollection();
			clientCertificates.Add(clientCertificate);

			var checkCertificateRevocation = !DevelopmentFeatures.CACertificatePinning; // If CA certificate pinning is enabled then we want to avoid CRL validation, because they are often problematic with managed code

			secureStream.BeginAuthenticateAsClient(ServerNameIndicator, clientCertificates, SslProtocols.Tls12, checkCertificateRevocation, ar =>
			{
				if (ct.IsCancellationRequested)
				{
					tcs.TrySetCanceled();
				}

				try
				{
					secureStream.EndAuthenticateAsClient(ar);
					ThrowIfNotSecure();

					connectionType = TlsConnection;
					tcs.TrySetResult(remoteCertificate);
				}
				catch (AuthenticationException ex)
				{
					tcs.TrySetException(new SecurityAccessDeniedException(ex.Message, ex));
				}
				catch (Exception e)
				{
					tcs.TrySetException(new SecurityNegotiationException(e.Message, e));
				}
			}, null);

			return tcs.Task;
		}

		/// <summary>
		/// Disables all future write operations while still allowing reading. Used mainly in unit testing scenarios.
		/// </summary>
		public virtual void CloseWrite()
		{
			// Only the send direction of the socket is shut down, so the peer sees the end of the
			// stream while this side can still read.
			tcpClient.Client.Shutdown(SocketShutdown.Send);
		}

		/// <summary>
		/// Gets a string suitable for logging.
		/// </summary>
		public override string ToString()
		{
			if (isClientStream)
			{
				return Format.Text("{0}:{1} {2}> {3}:{4}", LocalEndPoint.Host, LocalEndPoint.Port, connectionType, RemoteEndPoint.Host, RemoteEndPoint.Port);
			}

			return Format.Text("{0}:{1} <{2} {3}:{4}", LocalEndPoint.Host, LocalEndPoint.Port, connectionType, RemoteEndPoint.Host, RemoteEndPoint.Port);
		}

		/// <summary>
		/// This is the only factory that supplies a name validator and a remote host name. The
		/// others pass null and an empty host.
		/// </summary>
		internal static TcpStream CreateClientStream(ICertificateNameValidator clientCertificateNameValidator, TcpClient tcpClient, Stream stream, string remoteHost)
		{
			return new TcpStream(clientCertificateNameValidator, tcpClient, stream, true, remoteHost);
		}

		internal static TcpStream CreateClientStream(TcpClient tcpClient, Stream stream)
		{
			return new TcpStream(null, tcpClient, stream, true, string.Empty);
		}

		internal static TcpStream CreateServerStream(TcpClient tcpClient, Stream stream)
		{
			return new TcpStream(null, tcpClient, stream, false, string.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (!isDisposed && disposing)
			{
				// After any upgrade, Stream is the outermost wrapper. Each wrapper here is created
				// with leaveInnerStreamOpen false, so closing it closes every wrapped stream down
				// to the network stream; the client is closed afterwards.
				Stream.Close();
				tcpClient.Close();
			}

			// This is set even when disposing is false, so a later Dispose(true) closes nothing.
			isDisposed = true;
		}

		private static DnsEndPoint GetDnsEndPoint(EndPoint endPoint)
		{
			var dnsEndPoint = endPoint as DnsEndPoint;

			if (dnsEndPoint != null)
			{
				return dnsEndPoint;
			}

			// An endpoint that is neither a DnsEndPoint nor an IPEndPoint makes this cast throw.
			// An IP endpoint becomes a DnsEndPoint whose host is the address text.
			var ipEndPoint = (IPEndPoint)endPoint;

			return new DnsEndPoint(ipEndPoint.Address.ToString(), ipEndPoint.Port);
		}

		private bool ValidateCertificate(X509Certificate certificate, SslPolicyErrors sslPolicyErrors, X509Chain chain, CustomCertificateValidator customCertificateValidator)
		{
			if (chain != null)
			{
				// Each chain element is logged with its subject, thumbprint and status before any
				// decision is made, so rejected chains also appear in the log.
				Log.Info("Encountered certificate chain:");
				for (int i = 0; i < chain.ChainElements.Count; i++)
				{
					var element = chain.ChainElements[i];
					Log.Info("\t#" + i + ": Subject=" + element.Certificate.Subject + ", Thumbprint=" + element.Certificate.Thumbprint + ", Status=[" + string.Join(",", element.ChainElementStatus.Select(status => status.Status)) + "],");
				}
			}

			if (InnerValidateCertificate(certificate, sslPolicyErrors, chain, customCertificateValidator))
			{
				// Only the public certificate is exported. It is rebuilt as an X509Certificate2
				// and stored as the handshake result.
				var certificate2 = new X509Certificate2(certificate.Export(X509ContentType.Cert));
				remoteCertificate.Set(certificate2);
				return true;
			}

			return false;
		}

		/// <summary>
		/// The checks run in order, and the first one that passes accepts the certificate. First,
		/// there are no policy errors while pinning is off. Second, the only error is a name
		/// mismatch, a name validator exists, and a subject alternative name matches RemoteAddress.
		/// Third, the custom validator accepts. For example, RemoteCertificateNameMismatch combined
		/// with RemoteCertificateChainErrors is not equal to the mismatch flag alone, so only the
		/// custom validator can accept it. With pinning on, even an error-free certificate must
		/// pass a later check.
		/// </summary>
		private bool InnerValidateCertificate(X509Certificate certificate, SslPolicyErrors sslPolicyErrors, X509Chain chain, CustomCertificateValidator customCertificateValidator)
		{
			// CA certificate pinning is off and everything is OK
			if (!DevelopmentFeatures.CACertificatePinning && sslPolicyErrors == SslPolicyErrors.None)
			{
				return true;
			}

			// Check server certificate name first...
			if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && serverCertificateNameValidator != null && serverCertificateNameValidator.Validate(certificate, RemoteAddress))
			{
				return true;
			}

			// Let the custom validator decide
			if (customCertificateValidator(certificate, sslPolicyErrors, chain, RemoteEndPoint))
			{
				return true;
			}

			var certificateHash = certificate.GetCertHashString();
			Log.Warn("Certificate validation failed  {0} = '{1}'", RemoteEndPoint, certificateHash);
			return false;
		}

		private void ThrowIfNotAuthenticated()
		{
			// This only checks that the current Stream is an authenticated wrapper. It does not
			// check encryption, which is absent when the protection level is None.
			if (!(Stream is AuthenticatedStream))
			{
				throw new SecurityNegotiationException("Connection not authenticated " + this);
			}
		}

		private void ThrowIfNotSecure()
		{
			// TLS handshakes also require IsEncrypted to be true on the current Stream.
			var secureStream = Stream as AuthenticatedStream;
			if (secureStream == null || !secureStream.IsEncrypted)
			{
				throw new SecurityNegotiationException("Connection not secured " + this);
			}
		}

		private static X509Certificate ClientCertificateSelection(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
		{
			// Returns the first local certificate whatever issuers the server accepts. With the
			// collection built in SetupClientSideTlsAsync, that is the client certificate passed
			// in.
			return localCertificates[0];
		}
	}
}
