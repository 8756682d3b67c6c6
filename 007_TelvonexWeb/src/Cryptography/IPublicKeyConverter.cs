/*
 * Declares conversion of an X509Certificate into PEM-formatted text.
 */
namespace Telvonex.Web.Cryptography;

using System.Security.Cryptography.X509Certificates;

internal interface IPublicKeyConverter
{
    string GetKeyInPemFormat(X509Certificate certificate);
}
