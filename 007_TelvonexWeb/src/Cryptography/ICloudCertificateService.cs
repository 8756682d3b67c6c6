/*
 * Declares asynchronous creation of a SelfSignedCertificate for the holder of the given token
 * credentials.
 */
namespace Telvonex.Web.Cryptography;

using Telvonex.Web.OAuth;

public interface ICloudCertificateService
{
    Task<SelfSignedCertificate> CreateCertificateAsync(TokenCredentials credentials, CancellationToken ct);
}
