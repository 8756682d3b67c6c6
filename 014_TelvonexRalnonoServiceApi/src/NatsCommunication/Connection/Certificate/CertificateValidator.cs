/*
 * Decides whether the NATS server's TLS certificate is accepted: any SSL policy error rejects it,
 * and a rejection is logged as a warning listing the policy error flags and each chain status.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using Telvonex.Ralnono.ServiceApi.Logging;

using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Certificate;

/// <summary>
///     Class that verifies a remote certificate.
/// </summary>
internal class CertificateValidator : ICertificateValidator
{
    private readonly ILogger<CertificateValidator> logger;

    /// <summary>
    ///     Initializes a new instance of the <see cref="CertificateValidator" /> class.
    /// </summary>
    /// <param name="logger">A logger instance.</param>
    public CertificateValidator(ILogger<CertificateValidator> logger)
    {
        this.logger = logger;
    }

    /// <inheritdoc />
    public bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        // Only a result with no policy error flags passes; the chain itself is not inspected on
        // success.
        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            logger.LogTrace("Certificate validation succeeded.");
            return true;
        }

        var reasons = BuildValidationFailureReasons(chain, sslPolicyErrors);

        logger.LogWarning(EventIds.CertValidationFailed, "Certificate validation failed:\n{Reasons}", reasons);

        return false;
    }

    /// <summary>
    /// Builds a multi-line report; for example, a name mismatch gives a policy section reading
    /// RemoteCertificateNameMismatch, followed by one "Status | StatusInformation" line per chain
    /// status entry.
    /// </summary>
    private static string BuildValidationFailureReasons(X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        var reasons = new StringBuilder();
        reasons.AppendLine("   sslPolicyErrors:");
        reasons.AppendLine($"     {sslPolicyErrors}");

        // A null chain yields only the policy section.
        if (chain is null)
        {
            return reasons.ToString();
        }

        reasons.AppendLine("   X509Chain Statuses");
        foreach (var status in chain.ChainStatus)
        {
            reasons.AppendLine($"     {status.Status} | {status.StatusInformation}");
        }

        return reasons.ToString();
    }
}
