/*
 * Wraps an existing stream in an SslStream and runs a TLS 1.2 handshake as client or server. In
 * both roles the same local certificate is offered, and the remote certificate is accepted only if
 * its hash matches an expected fingerprint. That holds whether the chain is trusted or the
 * certificate is a self-signed one with an untrusted root. The client entry point takes the
 * fingerprint from a DeviceCertificate and the server entry point from a string, and both share
 * CreateSslStreamAsync. Handshake failures of the caught kinds are logged and rethrown as
 * RemoteAccessException.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Common;
    using Telvonex.RemoteAccess.Connection;
    using JetBrains.Annotations;

    internal class SslConnectionService : ISslConnectionService
    {
        /// <summary>
        /// Host name passed to the client handshake. It is not a DNS name, and the validation
        /// callback below does not compare it with the certificate.
        /// </summary>
        private const string RemoteAccessAcapTargetHost = "Remote Access";

        public Task<SslStream> CreateClientSslStreamAsync([NotNull] Stream innerStream, [NotNull] X509Certificate2 applicationCertificate, [NotNull] DeviceCertificate deviceCertificate, CancellationToken ct)
        {
            return CreateSslStreamAsync(innerStream, applicationCertificate, deviceCertificate.Fingerprint, false, ct);
        }

        public Task<SslStream> CreateServerSslStreamAsync([NotNull] Stream innerStream, [NotNull] X509Certificate2 serverCertificate, [NotNull] string clientFingerprint, CancellationToken ct)
        {
            return CreateSslStreamAsync(innerStream, serverCertificate, clientFingerprint, true, ct);
        }

        /// <summary>
        /// The false argument means disposing the SslStream also disposes innerStream. The
        /// selection callback always returns localCertificate whatever the peer asks for.
        /// </summary>
        private static async Task<SslStream> CreateSslStreamAsync(Stream innerStream, X509Certificate2 localCertificate, string remoteFingerprint, bool asServer, CancellationToken ct)
        {
            var sslStream = new SslStream(
                innerStream,
                false,
                (sender, certificate, chain, errors) => ClientCertificateValidation(certificate, chain, errors, remoteFingerprint),
                (sender, targethost, localcertificates, remotecertificate, acceptableissuers) => localCertificate);

            Log.Info("SSL stream created");

            // Certificate validation runs inside this handshake through the callback above, so a
            // fingerprint mismatch surfaces as a handshake failure here.
            await AuthenticateAsync(sslStream, localCertificate, asServer, ct);

            Log.Info("SSL stream authenticated");

            // Logged only after a successful handshake, when the negotiated algorithm and protocol
            // properties are available.
            var message = String.Format(
                CultureInfo.InvariantCulture,
                "Cipher algorithm: {0}, Cipher strength: {1}, Hash algorithm: {2}, Hash strength: {3}, " +
                "Key exchange algorithm: {4}, Key exchange strength: {5}, Is encrypted: {6}, Is mutually authenticated: {7}, Is signed: {8}, SSL Protocol: {9}",
                sslStream.CipherAlgorithm,
                sslStream.CipherStrength,
                sslStream.HashAlgorithm,
                sslStream.HashStrength,
                sslStream.KeyExchangeAlgorithm,
                sslStream.KeyExchangeStrength,
                sslStream.IsEncrypted,
                sslStream.IsMutuallyAuthenticated,
                sslStream.IsSigned,
                sslStream.SslProtocol);

            Log.Debug(message);

            return sslStream;
        }

        /// <summary>
        /// Used for the remote certificate in both client and server roles. Any exception is logged
        /// and rethrown, so the handshake fails instead of proceeding.
        /// </summary>
        private static bool ClientCertificateValidation(X509Certificate clientCertificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors, string deviceFingerprint)
        {
            // To establish a secure SSL session we need to check the certificate
            // either because we want to verify its valid according to our pki or 
            // by registering a device a gateway and then expect the same cert for the gateway throughout its life time.
            // this method must be robust since is is a critical aspect of secure communications - validating certificates.
            try
            {
                // if no policy errors the received cert is trusted by the pki, it must still match the expected fingerprint.
                if (sslPolicyErrors == SslPolicyErrors.None)
                {
                    // A chain trusted by the platform is not enough on its own. The certificate
                    // must also be the one identified by the fingerprint.
                    return IsMatch(clientCertificate, deviceFingerprint);
                }

                // There we are prepared to handle all the "self signed certificate" scenarios.
                // Allowing self signed certificates is necessary unless we have a trusted PKI.
                if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors) &&
                    chain.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot &&
                    clientCertificate.Subject == clientCertificate.Issuer)
                {
                    // The test uses HasFlag, so other policy flags set alongside the chain error
                    // do not block this path. Only the first chain status is inspected.
                    return IsMatch(clientCertificate, deviceFingerprint);
                }

                // Any other combination of policy errors is rejected without a fingerprint check.
                Log.Warn("Could not verify that remote device is the expected device. Errors: {0}", sslPolicyErrors);
                return false;
            }
            catch (Exception error)
            {
                Log.Warn("Failed to validate fingerprint, '{0}', {1}", deviceFingerprint, error);
                throw;
            }
        }

        /// <summary>
        /// GetCertHashString gives the SHA-1 hash as hexadecimal. The expected value is normalised
        /// by removing colons and uppercasing, so "ab:cd:…" compares as "ABCD…".
        /// </summary>
        private static bool IsMatch(X509Certificate certificate, string deviceFingerprint)
        {
            var hashString = certificate.GetCertHashString()?.ToUpperInvariant();
            var expectedFingerprint = deviceFingerprint.Replace(":", "").ToUpperInvariant();

            var fingerPrintOk = hashString == expectedFingerprint;

            if (!fingerPrintOk)
            {
                Log.Warn("Received certificate does not match the expected certificate.");
            }

            return fingerPrintOk;
        }

        /// <summary>
        /// Normalises handshake failures. Each listed exception type, including cancellation, is
        /// logged and wrapped in RemoteAccessException("Authentication failed") with the original
        /// as inner exception.
        /// </summary>
        private static async Task AuthenticateAsync(SslStream sslStream, X509Certificate2 localCertificate, bool asServer, CancellationToken ct)
        {
            try
            {
                if (asServer)
                {
                    Log.Debug("Authenticate as Server");
                    await AuthenticateAsServerAsync(sslStream, localCertificate, ct);
                    Log.Debug("Authenticated as Server");
                }
                else
                {
                    Log.Debug("Authenticate as Client");
                    await AuthenticateAsClientAsync(sslStream, localCertificate, ct);
                    Log.Debug("Authenticated as Client");
                }
            }
            catch (ArgumentException error)
            {
                Log.Warn("Failed to authenticate SSL connection: {0}", error);
                throw new RemoteAccessException("Authentication failed", error);
            }
            catch (AuthenticationException error)
            {
                Log.Warn("Failed to authenticate SSL connection: {0}", error);
                throw new RemoteAccessException("Authentication failed", error);
            }
            catch (InvalidOperationException error)
            {
                Log.Warn("Failed to authenticate SSL connection: {0}", error);
                throw new RemoteAccessException("Authentication failed", error);
            }
            catch (OperationCanceledException error)
            {
                // Only the message is logged for cancellation, to keep expected cancellations
                // short in the log.
                Log.Warn("Failed to authenticate SSL connection: {0}", error.Message);
                throw new RemoteAccessException("Authentication failed", error);
            }
            catch (SocketException error)
            {
                Log.Warn("Failed to authenticate SSL connection because the underlying socket was closed with error code: {0}. {1}", error.ErrorCode, error);
                throw new RemoteAccessException("Authentication failed", error);
            }
            catch (IOException error)
            {
                Log.Warn("Failed to authenticate SSL connection: {0}", error);
                throw new RemoteAccessException("Authentication failed", error);
            }
        }

        /// <summary>
        /// Any failure, including cancellation, is wrapped in AuthenticationException so that
        /// AuthenticateAsync maps it to RemoteAccessException.
        /// </summary>
        private static async Task AuthenticateAsServerAsync(SslStream sslStream, X509Certificate2 localCertificate, CancellationToken ct)
        {
            try
            {
                // The arguments require a client certificate, allow only TLS 1.2 and skip
                // revocation checking.
                await
                    sslStream.AuthenticateAsServerAsync(
                        localCertificate,
                        true,
                        SslProtocols.Tls12,
                        false).WithCancellationAsync(ct);
            }
            catch (Exception error)
            {
                Log.Warn("Failed to authenticate. Server certificate'{0}', {1}", localCertificate, error);
                throw new AuthenticationException("Failed to Authenticate TLS as server", error);
            }
        }

        /// <summary>
        /// Offers the local certificate as the client certificate, allows only TLS 1.2 and skips
        /// revocation checking. Exceptions reach AuthenticateAsync unwrapped.
        /// </summary>
        private static async Task AuthenticateAsClientAsync(SslStream sslStream, X509Certificate2 localCertificate, CancellationToken ct)
        {
            await
                sslStream.AuthenticateAsClientAsync(
                    RemoteAccessAcapTargetHost,
                    new X509Certificate2Collection { localCertificate },
                    SslProtocols.Tls12,
                    false).WithCancellationAsync(ct);
        }
    }
}
