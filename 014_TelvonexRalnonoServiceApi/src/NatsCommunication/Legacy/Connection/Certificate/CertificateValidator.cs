/*
 * Decides whether the server's TLS certificate is accepted, and logs why it was rejected. Validate
 * accepts only when no SSL policy error is reported. Any other value makes it build a text report
 * of the policy errors and chain statuses, log it as a warning and refuse.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Telvonex.Ralnono.ServiceApi.Logging;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;

internal class CertificateValidator : ICertificateValidator
{
    private readonly ILogger<CertificateValidator> logger;

    public CertificateValidator(ILogger<CertificateValidator> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// The signature matches the TLS remote certificate validation callback. A single flag such as
    /// RemoteCertificateNameMismatch is enough to return false.
    /// </summary>
    public bool Validate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            logger.LogTrace("Certificate validation succeeded.");
            return true;
        }

        var reasons = BuildValidationFailureReasons(chain, sslPolicyErrors);
        logger.LogWarning(EventIds.CertValidationFailed, "Certificate validation failed:\n{Reasons}", reasons);
        return false;
    }

    private static string BuildValidationFailureReasons(X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        var validationFailureReasons = new StringBuilder();

        validationFailureReasons.AppendLine("   sslPolicyErrors:");
        validationFailureReasons.AppendLine($"     {sslPolicyErrors}");

        if (chain != null)
        {
            validationFailureReasons.AppendLine("   X509Chain Statuses");

            // Each chain status adds one line, for example UntrustedRoot followed by a bar and its
            // status text.
            foreach (var chainStatus in chain.ChainStatus)
            {
                validationFailureReasons.AppendLine($"     {chainStatus.Status} | {chainStatus.StatusInformation}");
            }
        }

        return validationFailureReasons.ToString();
    }
}
