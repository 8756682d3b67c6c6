/*
 * Checks a client's NATS TLS options before use: the certificate and key paths must be set and
 * point to existing files, an optional CA path must exist if given, and the certificate and key
 * must load together as PEM. ValidateClientTlsOptions runs these steps in order, and each private
 * step turns its failures into one of three domain exceptions. Those three are logged as warnings
 * with a matching event ID and rethrown; any other exception is logged as an error and rethrown.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration
{
    internal class ClientTlsOptionsValidator(ILogger<ClientTlsOptionsValidator> logger) : IClientTlsOptionsValidator
    {
        public void ValidateClientTlsOptions(ClientTlsOptions tlsOpts, ApplicationInstanceId applicationInstanceId)
        {
            try
            {
                // The client certificate check runs first because it is the one that throws on a
                // null tlsOpts; the later steps read its properties without their own null check.
                ValidateClientCertificateTlsOptions(tlsOpts);
                ValidateCertificateAuthorityTlsOptions(tlsOpts);
                var thumbprint = TryCreateClientCertificateFromTlsOptions(tlsOpts);
                logger.LogDebug("Successfully validated client certificate with thumbprint '{Thumbprint}' for client {Client}.", thumbprint, applicationInstanceId);
            }
            catch (Exception ex) when (ex is MissingClientCertificateException or MissingCertificateAuthorityException or MalformedClientCertificateException)
            {
                // Only the three exception types in the filter reach here, so the throwing default
                // arm of GetEventIdForException is not hit from this path.
                EventId eventId = GetEventIdForException(ex);
                logger.LogWarning(eventId, ex, "Failed to validate client tls options for client {Client}", applicationInstanceId);
                throw;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unexpected error while validating client tls options for client {Client}", applicationInstanceId);
                throw;
            }
        }

        private string TryCreateClientCertificateFromTlsOptions(ClientTlsOptions tlsOpts)
        {
            try
            {
                // The certificate is loaded only to prove that the PEM pair parses together, and
                // it is disposed right after its thumbprint is read. Only CryptographicException
                // becomes MalformedClientCertificateException; any other failure reaches the
                // caller's generic catch and is logged as an error.
                using var clientCert = X509Certificate2.CreateFromPemFile(tlsOpts.CertificateFilePath,  tlsOpts.KeyFilePath);
                return clientCert.Thumbprint;
            }
            catch (Exception ex) when (ex is CryptographicException)
            {
                throw new MalformedClientCertificateException("Malformed client certificate", ex);
            }
        }

        private void ValidateCertificateAuthorityTlsOptions(ClientTlsOptions tlsOpts)
        {
            try
            {
                // CA is optional.
                if (tlsOpts.CertificateAuthorityFilePath != null)
                {
                    ValidateFileExists(tlsOpts.CertificateAuthorityFilePath);
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including the FileNotFoundException, is wrapped, so callers
                // see only this type.
                throw new MissingCertificateAuthorityException("Missing certificate authority", ex);
            }
        }

        private void ValidateClientCertificateTlsOptions(ClientTlsOptions tlsOpts)
        {
            try
            {
                ValidateClientCertificateTlsOptionsParameters(tlsOpts);
                ValidateFileExists(tlsOpts.CertificateFilePath);
                ValidateFileExists(tlsOpts.KeyFilePath);
            }
            catch (Exception ex)
            {
                // Argument errors from the parameter check and missing files are both reported as
                // a missing client certificate, with the cause kept as the inner exception.
                throw new MissingClientCertificateException("Missing client certificate", ex);
            }
        }

        private void ValidateClientCertificateTlsOptionsParameters(ClientTlsOptions tlsOpts)
        {
            if (tlsOpts == null)
            {
                throw new ArgumentNullException(nameof(tlsOpts), "Certificate information cannot be null.");
            }
            if (string.IsNullOrWhiteSpace(tlsOpts.CertificateFilePath))
            {
                throw new ArgumentException("Certificate file path cannot be null or empty.", nameof(tlsOpts.CertificateFilePath));
            }
            if (string.IsNullOrWhiteSpace(tlsOpts.KeyFilePath))
            {
                throw new ArgumentException("Key file path cannot be null or empty.", nameof(tlsOpts.KeyFilePath));
            }
        }

        private void ValidateFileExists([NotNull] string  path) 
        {
            if (!File.Exists(path))
            {
                // The message is the absolute path, resolved against the current working
                // directory, so a relative setting shows where the file was looked for.
                throw new FileNotFoundException(Path.GetFullPath(path));
            }
        }

        private EventId GetEventIdForException(Exception ex)
        {
            return ex switch
            {
                MissingClientCertificateException => EventIds.MissingClientCertificate,
                MissingCertificateAuthorityException => EventIds.MissingCertificateAuthority,
                MalformedClientCertificateException => EventIds.MalformedClientCertificate,
                _ => throw new ArgumentException("Unexpected exception type " + ex.GetType().FullName)
            };
        }
    }
}
