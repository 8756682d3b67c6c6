/*
 * Supplies the distinguished name string that CertificateService uses as both certificate issuer
 * and subject.
 */
namespace Telvonex.Web.Cryptography;

public interface IDistinguishedNameProvider
{
    string GetDistinguishedName();
}
